/*
 * Holds a tree of boolean flags reached through static properties that the whole process shares.
 * The roots are nested structs: USUARIOS, CADASTROS, FINANCASMENU, PRODUTOS, VENDAS, MEUTURNOS,
 * RELATORIOS and OUTROSMENU declare only static members, so every reader and writer sees one copy,
 * while VENDAS2 holds instance members instead. Most nested classes start with a flag named after
 * their own type, followed by flags such as ADICIONAR, EDITAR and IMPRIMIR. Nothing is initialized
 * here, so every bool starts false and every object-typed property starts null until callers
 * assign each level.
 */
namespace Rentatix.Cache
{
   /// <summary>
   /// A static class cannot be instantiated, so it only scopes the nested types, which callers
   /// reach as CachePermicaoSoft.CADASTROS, CachePermicaoSoft.VENDAS and so on.
   /// </summary>
   public static class CachePermicaoSoft
    {
      
        /// <summary>
        /// Reached through CADASTROS.ENTIDADES. Reading CADASTROS.ENTIDADES.CLIENTES.EDITAR throws
        /// NullReferenceException unless both CADASTROS.ENTIDADES and its CLIENTES property have
        /// been assigned first.
        /// </summary>
        public class ENTIDADES
        {            
            public bool ENTIDADE { get; set; }
            public FUNCIONARIOS FUNCIONARIOS { get; set; }
            public UTILIZADORES UTILIZADORES { get; set; }
            public FORNECEDORES FORNECEDORES { get; set; }
            
            public CLIENTES CLIENTES { get; set; }


        }
        /// <summary>
        /// FORNECEDORES, CLIENTES and SERVICO repeat this exact flag list. They are still distinct
        /// types, so an instance of one cannot be stored in a property typed as another.
        /// </summary>
        public class FUNCIONARIOS
        {
            public bool FUNCIONARIO { get; set; }
            public bool ADICIONAR { get; set; }
            public bool IMPORTAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
            public bool RECICLAGEM { get; set; }
        }
        /// <summary>
        /// ATRIBUIRPERFIL repeats this flag list apart from the leading flag. Filling one does not
        /// fill the other; each needs its own assignment.
        /// </summary>
        public class UTILIZADORES
        {
            public bool UTILIZADORE { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool REMOVERPERFIL { get; set; }
            public bool DESATIVAR { get; set; }
            public bool  IMPRIMIR { get; set; }
            public bool  DESATIVADOS { get; set; }
            public bool  GERARCODIGO { get; set; }

        }
        /// <summary>
        /// All members are static, so new USUARIOS() carries no state. Its two object properties
        /// stay null until assigned, while USUARIO can be read at any time and starts false.
        /// </summary>
        public struct USUARIOS
        {
            /// <summary>
            /// A static auto-property is backed by one shared field. A write from any caller
            /// changes the value every other caller reads next.
            /// </summary>
            public static bool USUARIO { get; set; }
            public static ATRIBUIRPERFIL ATRIBUIRPERFIL { get; set; }
            public static PERFILDOUSUARIO PERFILDOUSUARIO { get; set; }
        }
        public class FORNECEDORES
        {
            public bool FORNECEDORE { get; set; }
            public bool ADICIONAR { get; set; }
            public bool IMPORTAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
            public bool RECICLAGEM { get; set; }
        }
       

        public class CLIENTES
        {
            public bool CLIENTE { get; set; }
            public bool ADICIONAR { get; set; }
            public bool IMPORTAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
            public bool RECICLAGEM { get; set; }
        }

        /// <summary>
        /// Root of the ENTIDADES, ARMAZEM, FINANCAS, RESTAURANTES and OUTROS branches. Assigning a
        /// new object to one of these replaces that whole branch of flags at once for every reader.
        /// </summary>
        public struct CADASTROS
        {
            public static bool CADASTRO { get; set; }
            public static ENTIDADES ENTIDADES { get; set; }
            public static ARMAZEM ARMAZEM { get; set; }
            public static FINANCAS FINANCAS { get; set; }
            public static RESTAURANTES RESTAURANTES { get; set; }
            public static OUTROS OUTROS { get; set; }
        }

        /// <summary>
        /// Its leading flag is ARMAZEMS. Do not confuse it with the separate ARMAZENS class under
        /// OUTROS, which has a different flag set.
        /// </summary>
        public class ARMAZEM
        {
            public bool ARMAZEMS { get; set; }
            public PRODUTO PRODUTO { get; set; }
            public SERVICO SERVICO { get; set; }

        }
        /// <summary>
        /// Its leading flag is PRODUTOS, which is unrelated to the PRODUTOS struct further down,
        /// whose bool is named PRODUTO. Besides the shared flags it adds ETIQUETA.
        /// </summary>
        public class PRODUTO
        {
            public bool PRODUTOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool IMPORTAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
            public bool ETIQUETA { get; set; }
            public bool RECICLAGEM { get; set; }
        }
        public class SERVICO
        {
            public bool SERVICOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool IMPORTAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
            public bool RECICLAGEM { get; set; }
        }
        /// <summary>
        /// Sits under CADASTROS and is separate from the FINANCASMENU struct and from the FINANCA
        /// bools in RELATORIOS and CONFIGURACAO. Each of its seven child properties is null until
        /// assigned.
        /// </summary>
        public class FINANCAS
        {
            public bool FINANCA { get; set; }
            public CAMBIOS CAMBIOS { get; set; }
            public CONTABANCARIA CONTABANCARIA { get; set; }
            public FORMADEPAGAMENTO FORMADEPAGAMENTO { get; set; }
            public FINALIDADEDEPAGAMENTO FINALIDADEDEPAGAMENTO { get; set; }
            public MOEDAS MOEDAS { get; set; }
            public BANCO BANCO { get; set; }
            public TAXADEIMPOSTO TAXADEIMPOSTO { get; set; }
        }
        /// <summary>
        /// CONTABANCARIA, FORMADEPAGAMENTO, FINALIDADEDEPAGAMENTO, MOEDAS, BANCO, TAXADEIMPOSTO,
        /// CAIXAS, VEICULO, FAMILIA, ARMAZENS, UNIDADES, AREADECONSUMO and MESAS repeat this
        /// five-flag shape under their own leading flag.
        /// </summary>
        public class CAMBIOS
        {
            public bool CAMBIO { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class CONTABANCARIA
        {
            public bool CONTABANCARIAS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class FORMADEPAGAMENTO
        {
            public bool FORMADEPAGAMENTOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class FINALIDADEDEPAGAMENTO
        {
            public bool FINALIDADEDEPAGAMENTOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class MOEDAS
        {
            public bool MOEDA { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class BANCO
        {
            public bool BANCOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class TAXADEIMPOSTO
        {
            public bool TAXADEIMPOSTOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        /// <summary>
        /// Sits under CADASTROS.OUTROS and has no link to the static OUTROSMENU struct. The two are
        /// filled and read independently.
        /// </summary>
        public class OUTROS
        {
            public bool OUTRO { get; set; }
            public CAIXAS CAIXAS { get; set; }
            public VEICULO VEICULO { get; set; }
            public FAMILIA FAMILIA { get; set; }
            public ARMAZENS ARMAZENS { get; set; }
            public UNIDADES UNIDADES { get; set; }
        }
        public class CAIXAS
        {
            public bool CAIXA { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class VEICULO
        {
            public bool VEICULOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class FAMILIA
        {
            public bool FAMILIAS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class ARMAZENS
        {
            public bool ARMAZEN { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class UNIDADES
        {
            public bool UNIDADE { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }

        /// <summary>
        /// Of its four children, AREADECONSUMO and MESAS follow the five-flag pattern, while
        /// RESERVA and GARSON carry different flag sets.
        /// </summary>
        public class RESTAURANTES
        {
            public bool RESTAURANTE { get; set; }
            public AREADECONSUMO AREADECONSUMO { get; set; }
            public GARSON GARSON { get; set; }
            public RESERVA RESERVA { get; set; }
            public MESAS MESAS { get; set; }
        }
        public class AREADECONSUMO
        {
            public bool AREADECONSUMOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        public class MESAS
        {
            public bool MESA { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }
        /// <summary>
        /// Has ANULAR and RESERVASDEHOJE in place of EDITAR and ELIMINAR, so code that treats
        /// children generically by the common five flags cannot apply here.
        /// </summary>
        public class RESERVA
        {
            public bool RESERVAS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool ANULAR { get; set; }
            public bool IMPRIMIR { get; set; }
            public bool RESERVASDEHOJE { get; set; }
        }
        /// <summary>
        /// Has REMOVERFUNCAO but no EDITAR or ELIMINAR.
        /// </summary>
        public class GARSON
        {
            public bool GARSONS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool IMPRIMIR { get; set; }
            public bool REMOVERFUNCAO { get; set; }
        }
        /// <summary>
        /// Holds only static bools and no child objects, so every member can be read without any
        /// null check and starts false.
        /// </summary>
        public struct FINANCASMENU
        {
            public static bool FINANCA { get; set; } 
            public static bool NOTAPAGAMENTO { get; set; } 
            public static bool DEPOSITOCONTACORRENTE { get; set; } 
            public static bool TRANSFERENCIADEVALORES { get; set; } 
            public static bool AVISODEVENCIMENTO { get; set; } 
        }
        /// <summary>
        /// Mixes static bools with one object, PROMOCAO. That object is null until assigned, while
        /// the bools are always readable.
        /// </summary>
        public struct PRODUTOS
        {
            public static bool PRODUTO { get; set; }
            public static bool ENTRADAESTOQUE { get; set; }
            public static PROMOCAO PROMOCAO { get; set; }
            public static bool TRANSFERENCIA { get; set; }
            public static bool BAIXA { get; set; }
            public static bool INVETARIO { get; set; }
        }
        /// <summary>
        /// In this file it is reached only through MEUTURNOS.TURNO.
        /// </summary>
        public class TURNO
        {
            public bool TURNOS { get; set; }
            public bool INFORMACOESDOTURNO { get; set; }
        }
        public class PROMOCAO
        {
            public bool PROMOCAOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool IMPRIMIR { get; set; }
            public bool LANCARPROMOCAO { get; set; }
            public bool PRODUTOSLANCADOS { get; set; }

        }
        /// <summary>
        /// All members are static. RECIBO is a plain bool, while the other document entries are
        /// objects that stay null until assigned.
        /// </summary>
        public struct VENDAS
        {
            public static bool VENDA { get; set; }
            public static FACTURARECIBO FACTURARECIBO { get; set; }
            public static FACTURA FACTURA { get; set; }
            public static FACTURARASCUNHO FACTURARASCUNHO { get; set; }
            public static GUIADEREMESSA GUIADEREMESSA { get; set; }
            public static GUIADETRANSPORTE GUIADETRANSPORTE { get; set; }
            public static bool RECIBO { get; set; }
            public static PROFORMA PROFORMA { get; set; }
            public static ORCAMENTO ORCAMENTO { get; set; }
            public static CONVERSAORASCUNHO CONVERSAORASCUNHO { get; set; }
        }
        /// <summary>
        /// Instance twin of VENDAS. Copying a VENDAS2 value copies its bools and its references, so
        /// both copies share the same FACTURA and other objects. Setting FACTURA.CANCELAR through
        /// the copy shows up in the original, but setting VENDA on the copy does not.
        /// default(VENDAS2) has every flag false and every object null.
        /// </summary>
        public struct VENDAS2
        {
            public bool VENDA { get; set; }
            public FACTURARECIBO FACTURARECIBO { get; set; }
            public FACTURA FACTURA { get; set; }
            public FACTURARASCUNHO FACTURARASCUNHO { get; set; }
            public GUIADEREMESSA GUIADEREMESSA { get; set; }
            public GUIADETRANSPORTE GUIADETRANSPORTE { get; set; }
            public bool RECIBO { get; set; }
            public PROFORMA PROFORMA { get; set; }
            public ORCAMENTO ORCAMENTO { get; set; }
            public CONVERSAORASCUNHO CONVERSAORASCUNHO { get; set; }
        }
        public class ATRIBUIRPERFIL
        {
            public bool ATRIBUIRPERFILS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool REMOVERPERFIL { get; set; }
            public bool DESATIVAR { get; set; }
            public bool IMPRIMIR { get; set; }
            public bool DESATIVADOS { get; set; }
            public bool GERARCODIGO { get; set; }
        }
        public class PERFILDOUSUARIO
        {
            public bool PERFILDOUSUARIOS { get; set; }
            public bool ADICIONAR { get; set; }
            public bool EDITAR { get; set; }
            public bool ELIMINAR { get; set; }
            public bool DESATIVAR { get; set; }
            public bool IMPRIMIR { get; set; }
        }

        /// <summary>
        /// FACTURA, FACTURARASCUNHO, PROFORMA, ORCAMENTO and GUIADEREMESSA repeat these six flags
        /// under their own leading flag. They are distinct types all the same.
        /// </summary>
        public class FACTURARECIBO
        {
            public bool FACTURARECIBOS { get; set; }
            public bool REFERENCIADEENTIDADE { get; set; }
            public bool IMPORTARDOCUMENTO { get; set; }
            public bool DESCONTO { get; set; }
            public bool CANCELAR { get; set; }
            public bool FINALINZAR { get; set; }
        }
        public class FACTURA
        {
            public bool FACTURAS { get; set; }
            public bool REFERENCIADEENTIDADE { get; set; }
            public bool IMPORTARDOCUMENTO { get; set; }
            public bool DESCONTO { get; set; }
            public bool CANCELAR { get; set; }
            public bool FINALINZAR { get; set; }
        }
        public class FACTURARASCUNHO
        {
            public bool FACTURARASCUNHOS { get; set; }
            public bool REFERENCIADEENTIDADE { get; set; }
            public bool IMPORTARDOCUMENTO { get; set; }
            public bool DESCONTO { get; set; }
            public bool CANCELAR { get; set; }
            public bool FINALINZAR { get; set; }
        }
        public class PROFORMA
        {
            public bool PROFORMAS { get; set; }
            public bool REFERENCIADEENTIDADE { get; set; }
            public bool IMPORTARDOCUMENTO { get; set; }
            public bool DESCONTO { get; set; }
            public bool CANCELAR { get; set; }
            public bool FINALINZAR { get; set; }
        }
        public class ORCAMENTO
        {
            public bool ORCAMENTOS { get; set; }
            public bool REFERENCIADEENTIDADE { get; set; }
            public bool IMPORTARDOCUMENTO { get; set; }
            public bool DESCONTO { get; set; }
            public bool CANCELAR { get; set; }
            public bool FINALINZAR { get; set; }
        }
        public class GUIADEREMESSA
        {
            public bool GUIADEREMESSAS { get; set; }
            public bool REFERENCIADEENTIDADE { get; set; }
            public bool IMPORTARDOCUMENTO { get; set; }
            public bool DESCONTO { get; set; }
            public bool CANCELAR { get; set; }
            public bool FINALINZAR { get; set; }
        }
        /// <summary>
        /// Keeps only CANCELAR and FINALINZAR besides its leading flag, unlike the six-flag
        /// document classes.
        /// </summary>
        public class GUIADETRANSPORTE
        {
            public bool GUIADETRANSPORTES { get; set; }
            public bool CANCELAR { get; set; }
            public bool FINALINZAR { get; set; }
        }
        /// <summary>
        /// Inside this class, FACTURARECIBO and FACTURA name bool properties, not the classes of
        /// the same names. Code added here must qualify those class names to reach the types.
        /// </summary>
        public class CONVERSAORASCUNHO
        {
            public bool CONVERSAORASCUNHOS { get; set; }
            public bool FACTURARECIBO { get; set; }
            public bool FACTURA { get; set; }
        }
        /// <summary>
        /// TURNO is the only object member and stays null until assigned; the other static members
        /// are bools that start false.
        /// </summary>
        public struct MEUTURNOS
        {
            public static bool MEUTURNO { get; set; }
            public static TURNO TURNO { get; set; }
            public static bool TURNOSGERAL { get; set; }
            public static bool CONFIRMATURNO { get; set; }
            public static bool SAIDADEVALORES { get; set; }
            public static bool ENTRADADEVALORES { get; set; }
        }

        /// <summary>
        /// All members are static bools. Names such as PRODUTOS, OUTROS, CLIENTES and FUNCIONARIOS
        /// match types elsewhere, but here they are flags, and they hide those type names inside
        /// this struct.
        /// </summary>
        public struct RELATORIOS
        {
            public static bool RELATORIO { get; set; }
            public static bool COMERCIO { get; set; }
            public static bool FINANCA { get; set; }
            public static bool IMPOSTO { get; set; }
            public static bool PRODUTOS { get; set; }
            public static bool SISTEMA { get; set; }
            public static bool ARMAZENS { get; set; }
            public static bool FUNCIONARIOS { get; set; }
            public static bool DOCUMENTOS { get; set; }
            public static bool OUTROS { get; set; }
            public static bool CLIENTES { get; set; }
        }

        /// <summary>
        /// CONFIGURACAO and OPERACOES are objects that stay null until assigned. NOTIFICACAO and
        /// RESTAURARBACKUP are plain static bools.
        /// </summary>
        public struct OUTROSMENU
        {
            public static bool OUTRO { get; set; }
            public static CONFIGURACAO CONFIGURACAO { get; set; } 
            public static bool NOTIFICACAO { get; set; }
            public static OPERACOES OPERACOES { get; set; }
            public static bool RESTAURARBACKUP { get; set; }
        }
      

        /// <summary>
        /// A flat set of twelve bools with no child objects. Once the OUTROSMENU.CONFIGURACAO
        /// reference is set, every flag can be read directly.
        /// </summary>
        public class CONFIGURACAO
        {
            public bool CONFIGURACAOS { get; set; }
            public bool DADOSEMPRESA { get; set; }
            public bool IMPRESSORAS { get; set; }
            public bool DISPOSITIVO { get; set; }
            public bool FINANCA { get; set; }
            public bool SEGURANCA { get; set; }
            public bool ASPECTO { get; set; }
            public bool PAPEL { get; set; }
            public bool IDIOMAS { get; set; }
            public bool POSTODEVENDA { get; set; }
            public bool SISTEMAEDESEMPENHO { get; set; }
            public bool ASSISTENTEONE { get; set; }
        }
        /// <summary>
        /// Its leading flag is OPERACOE, followed by REIMPRIMIR and ANULAR.
        /// </summary>
        public class OPERACOES
        {
            public bool OPERACOE { get; set; }
            public bool REIMPRIMIR { get; set; }
            public bool ANULAR { get; set; }
        }
       
    }

   

}
