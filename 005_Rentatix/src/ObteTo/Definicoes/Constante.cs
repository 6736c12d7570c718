/*
 * Holds a catalogue of fixed values that the rest of the program refers to by name instead of
 * repeating literal text. The values cover module and status labels, report titles, document
 * types, SQL column type fragments, table and column identifier texts, calendar and school
 * vocabulary, and two enumerations. Every value is a public static field of Constante or of one of
 * its nested classes, so the nested class name acts as a category, as in Constante.Estado.Aberto.
 * None of these fields is const or readonly, so an assignment anywhere in the process changes the
 * value for every reader.
 */
using System;

namespace ObteTo.Definicoes
{
    /// <summary>
    /// The class declares only static fields and nested types, so nothing needs an instance. It is
    /// not marked static, so new Constante() still compiles and yields an object with no state.
    /// Each nested class is its own type and is initialized separately before its fields are first
    /// read. Because the fields are static rather than const, they cannot be used as switch case
    /// labels or as attribute arguments. Code that chooses among these values has to compare with
    /// == or string.Equals, or use a switch with when clauses.
    /// </summary>
    public class Constante
    {
        /// <summary>
        /// A single integer shared across the process. As a static field rather than a const, its
        /// value is read at run time by every assembly that refers to it, instead of being copied
        /// into those assemblies when they are compiled. Running code may also reassign it, and
        /// every later reader then sees the new number.
        /// </summary>
        public static int VersaoApp = 27;
        /// <summary>
        /// Six module labels, each a single upper-case word. The == operator and string.Equals
        /// compare ordinally and case-sensitively, so "Comercial" does not equal COMERCIAL. A
        /// caller that wants to accept other casings must pass a StringComparison such as
        /// OrdinalIgnoreCase itself.
        /// </summary>
        public class Modulos
        {
            public static String COMERCIAL = "COMERCIAL";
            public static String RESTAURANTE = "RESTAURANTE";
            public static String HOTELARIA = "HOTELARIA";
            public static String BARBEARIA = "BARBEARIA";
            public static String LAVANDARIA = "LAVANDARIA";
            public static String ENERGIA = "ENERGIA";
        }
        /// <summary>
        /// Status labels for several kinds of state grouped in one class: ABERTO, FECHADO, ANULADO
        /// and RETIFICADO; ATIVO, PENDENTE and INATIVO; and BOM, MANUTENÇAO and AVARIADO. The field
        /// names mix PascalCase and upper case, but every value is upper case, so the casing of a
        /// field name says nothing about the stored text.
        /// </summary>
        public class Estado
        {
            public static String Aberto = "ABERTO";
            public static String Fechado = "FECHADO";
            public static String Anulado = "ANULADO";
            public static String RETIFICADO = "RETIFICADO";
            public static String ATIVO = "ATIVO";
            public static String PENDENTE = "PENDENTE";
            public static String INATIVO = "INATIVO";

            public static string BOM = "BOM";
            /// <summary>
            /// The value has a Ç but no tilde over the A, and text compared with it must carry
            /// exactly those characters. Under ordinal comparison, "MANUTENCAO" in plain ASCII and
            /// "MANUTENÇÃO" with a tilde are both different strings. Storage that cannot keep
            /// non-ASCII characters would change the text on a round trip, and the result would no
            /// longer match.
            /// </summary>
            public static String MANUTENCAO = "MANUTENÇAO";
            public static String AVARIADO = "AVARIADO";
        }

        /// <summary>
        /// A separate set of four states. Its ANULADO and PENDENTE hold the same texts as
        /// Estado.Anulado and Estado.PENDENTE, so a value read back from storage does not show
        /// which of the two classes supplied it.
        /// </summary>
        public class EstadoPecas
        {
            public static String PENDENTE = "PENDENTE";
            public static String FINALIZADO = "FINALIZADO";
            public static String ENTREGUE = "ENTREGUE";
            public static String ANULADO = "ANULADO";

        }
        /// <summary>
        /// Five reservation states, all upper case. The field names vary in casing (NOVA next to
        /// Cancelada and Checkin), but the values do not. Campo also has Checkin and Checkout
        /// fields whose values are mixed case ("Checkin", "Checkout"), so they never equal
        /// "CHECKIN" or "CHECKOUT" from this class under ordinal comparison.
        /// </summary>
        public class Reserva
        {
            public static string NOVA = "NOVA";
            public static string Cancelada = "CANCELADA";          
            public static string Confirmada = "CONFIRMADA";
            public static string Checkin = "CHECKIN";
            public static string Checkout = "CHECKOUT";
        }
        /// <summary>
        /// Allowance texts written as full phrases with accents and spaces rather than identifiers.
        /// Campo holds separate underscore forms such as SubAlimentacao and Subsidio_Natal, and no
        /// code here links the two sets. Converting between a phrase and its underscore name has to
        /// be written out wherever it is needed.
        /// </summary>
        public class Subsidio
        {
            public static string Alimentacao = "Subsídio de Alimentação";
            public static string Transporte = "Subsídio de Transporte";
            public static string AbonoFamilia = "Abono Família";
            public static string Natal = "Subsídio de Natal";
            public static string Ferias = "Subsídio de Férias";
            public static string Atavio = "Subsídio de Atavio";
            public static string Representacao = "Subsídio de Representação";
            /// <summary>
            /// The field name is spelt Reemboso_Despesas, but the text is "Reembolso de Despesas".
            /// Comparisons and displays see only the text, so any search by value has to use the
            /// text's spelling.
            /// </summary>
            public static string Reemboso_Despesas = "Reembolso de Despesas";
            public static string Outros= "Outros";
            public static string Abono__Falhas = "Abono de Falhas";
            /// <summary>
            /// Subsídio_Renda and Renda_Casa, further down, hold the identical text "Subsídio Renda
            /// de Casa". A value read back equals both fields, and a reverse lookup from text to
            /// field name finds two matches. The field name contains an í, which C# accepts in
            /// identifiers, so callers must type that character to reference it.
            /// </summary>
            public static string Subsídio_Renda = "Subsídio Renda de Casa";
            public static string Compensacaoo_Rescisao = "Compensação Por Rescisão";
            public static string Horas_Extras = "Horas Extras";
            public static string Renda_Casa = "Subsídio Renda de Casa";
            public static string Premios = "Prémios";
        }
        /// <summary>
        /// Three regime labels in upper case. RegimeExclusao contains an Ã, so, like the other
        /// accented values here, it matches only text that carries that same character.
        /// </summary>
        public class Regime
        {
            public static string RegimeGeral = "REGIME GERAL";
            public static string RegimeSimplificado = "REGIME SIMPLIFICADO";
            public static string RegimeExclusao = "REGIME DE EXCLUSÃO";
        }

        /// <summary>
        /// Two notification titles written as full phrases. The first contains a slash and a ç, so
        /// it cannot be used unchanged as a Windows file name, and code that splits text on "/"
        /// would cut it in two.
        /// </summary>
        public class Notificacoes
        {
            public static string ProformaOrcamento = "Proformas/Orçamentos por Facturar";
            public static string FacturaVencidas = "Facturas vencidas";
        }
        /// <summary>
        /// Four states. The first three are upper case, while Anulado is mixed case.
        /// </summary>
        public class EstadoObra
        {
            public static String Entrada = "ENTRADA";
            public static String EmCurso = "EM CURSO";
            public static String Terminada = "TERMINADA";
            /// <summary>
            /// This value is "Anulado", while Estado.Anulado and EstadoPecas.ANULADO hold
            /// "ANULADO". An ordinal comparison between them returns false, so a record marked with
            /// one of these constants is not recognised by a check written against the other unless
            /// that check ignores case.
            /// </summary>
            public static string Anulado = "Anulado";
        }
        /// <summary>
        /// Two database-system names, SQL Server and MySQL. TipodeDados also carries bytea, which
        /// is a PostgreSQL type name. Nothing in this class chooses among engines; it only supplies
        /// the texts.
        /// </summary>
        public class SGBD
        {
            /// <summary>
            /// The value is "SQlServer", with a lower-case l. A setting read as "SQLServer" does
            /// not equal it under the default comparison, so configuration text has to match this
            /// exact casing or be compared while ignoring case.
            /// </summary>
            public static String SQlServer = "SQlServer";
            public static String MySQL = "MySQL";
        }

        /// <summary>
        /// Report identifiers in two styles. Some are readable titles with spaces and accents, such
        /// as "Lista de Fornecedores". Others are single tokens without spaces, such as
        /// "FacturaReciboEscolar" or "MovimentoCaixaTicket". The titled values contain characters
        /// like ç, ã and é, which must survive storage and lookup unchanged for a comparison to
        /// succeed.
        /// </summary>
        public class Relatorio
        {
            /// <summary>
            /// ListaClientes1, further down, holds the same text, "Lista de clientes", so the two
            /// fields are interchangeable by value. Calling Dictionary&lt;string, T&gt;.Add with
            /// both as keys would throw ArgumentException on the second call.
            /// </summary>
            public static String ListaClientes = "Lista de clientes";
            public static String ListaUtilizadores = "Lista de Utilizadores";
            public static String ListaFuncionariios = "Lista de Funcionários";
            public static String ListaFuncionariosContrato = "Lista de Funcionários Com Contratos";
            public static String ContaCorrente = "Conta Corrente";
            public static String FacturaReciboEscolar = "FacturaReciboEscolar";
            public static String RelatorioTecnico = "Relatorio de Tecnicos";
            public static string ApoioInventario = "Apoio Inventário";
            public static string RelatorioServicoTecnico = "Relatorio de ServicoTecnico";
            public static string Matricula = "Matricula";
            public static string MicroCredito = "MicroCredito";
            public static string FacturaHospitalar = "FacturaHospitalar";
            public static string SolicitacaoExames = "SolicitacaoExames";
            public static string ListaFornecedores = "Lista de Fornecedores";
            public static string HistoricoEntidade = "Historico de Entidade";
            public static String ListaClientes1 = "Lista de clientes";
            public static string ListaProfessores = "Lista de Professores";
            public static string CalendarioProfessores = "Calendario de Professores";
            public static string ListaMatriculas = "Lista de Matriculas";
            public static string ListaReservas = "Lista de Reservas";
            public static string ListaMarcacoes = "Lista de Marcacoes";
            /// <summary>
            /// ListaEstudantes and Estudantes both hold "Lista de Estudantes", while ListaAlunos
            /// holds a different text. In an if/else chain over these values, a text equal to both
            /// fields always reaches whichever of the two is tested first.
            /// </summary>
            public static string ListaEstudantes = "Lista de Estudantes";
            public static string ListaAlunos = "Lista de Alunos";
            public static string Estudantes = "Lista de Estudantes";
            public static string ExtratoEscolar = "Extrato Escolar";
            public static string ExtratoContrato = "Extrato Contrato";
            public static string TipoContratos = "Tipo de Contratos";         
            public static string ListaCursos = "Lista de Cursos";
            public static string ListaTurmas = "Lista de Turmas";
            /// <summary>
            /// "Lista de Turmas" and "Lista de Turma" differ only by the final s. "Lista de
            /// Turmas".StartsWith("Lista de Turma") is true, so only an exact comparison separates
            /// ListaTurmas from ListaTurma.
            /// </summary>
            public static string ListaTurma = "Lista de Turma";
            public static string ListaClasses = "Lista de Classes";
            public static string Horario = "Horário";
            /// <summary>
            /// The value is the lower-case "contrato". TipoDocumentos.CONTRATO is "CONTRATO" and
            /// Tabela.Contrato is "Contrato", so the three compare unequal under ordinal rules.
            /// </summary>
            public static string Contrato = "contrato";
            public static string ListaNominal = "Lista Nominal";
            public static string Devedores = "Devedores";
            public static string Desistentes = "Desistentes";
            public static string Faturamento = "Faturamento";
            public static string FACTURAPortuario = "FACTURAPortuario";
            public static string ListaSala = "Lista de Salas";
            /// <summary>
            /// ListaMelhoresClientes and MelhoreClientes, below, are different texts: "Lista dos
            /// Melhores Clientes" and "Melhores clientes". Code that matches a report by its title
            /// must use the one the title was stored with.
            /// </summary>
            public static string ListaMelhoresClientes = "Lista dos Melhores Clientes";
            public static String DRE = "Demonstração dos resultados (DRE)";
            public static String ContaPagar = "Contas a pagar";
            public static String ContaReceber = "Contas a receber";
            public static String MovimentoBancario = "Movimentos Bancário";
            public static String MovimentosNumerario = "Movimentos em numerários";
            public static String MelhoreClientes= "Melhores clientes";
            /// <summary>
            /// Relatorio.Stock, Tabela.Stock and Campo.Stock all hold "Stock", so they are one
            /// string wherever they are compared. Only the class a reader picked separates them.
            /// </summary>
            public static String Stock = "Stock";
            public static string ExportarTransferencia = "ExportarTransferencia";
            public static string Troco = "Troco";
            public static String Movimentacao_stock = "Movimentação de stock";
            public static String Necessidade_compra = "Necessidade de compra";
            public static string InventarioGeral = "Inventario Geral";
            public static string ValorizacaoMercado = "Valorização de Mercadoria";
            public static String Fluxo_caixa = "Fluxo de caixa";
            public static String Mapa_Iva = "Mapa de IVA";
            public static string Mapa_IRT = "Mapa mensal de remunerações para IRT";
            public static String Mapa_Selo = "Mapa de selo";
            public static String Mapa_Retencao = "Mapa de Retenção";
            public static String FluxoFinanceiro = "Fluxo Financeiro";
            public static String Tarifas = "Tarifas";
            public static String TarifasContrato = "TarifasContrato";
            public static String Quartos = "Quartos";
            public static String Hospedes = "Hospedes";
            public static String Reservas = "Reservas";
            public static String Hospedagem = "Hospedagem";
            /// <summary>
            /// The field Entradas holds "EntradaStock", and the field Entrada on the next line
            /// holds "Entradas". The plural name does not go with the plural text, so choose the
            /// field by the value needed, not by the name.
            /// </summary>
            public static string Entradas = "EntradaStock";
            public static string Entrada = "Entradas";
            public static string MaisVendido = "MaisVendido";
            public static string Lotes = "Lotes";
            public static string ProdutoEmFalta = "ProdutoEmFalta";
            /// <summary>
            /// "MovimentoCaixa" is a prefix of "MovimentoCaixaTicket", the next value.
            /// "MovimentoCaixaTicket".StartsWith(MovimentoCaixa) is true, so an exact comparison is
            /// needed to keep the two reports apart.
            /// </summary>
            public static string MovimentoCaixa = "MovimentoCaixa";
            public static string MovimentoCaixaTicket = "MovimentoCaixaTicket";
            public static String FolhaSalarioIndividual = "Folha Salario Individual";
            public static String ExtratoBancario = "Extrato Bancario";
            public static string ImportarProdutos = "ImportarProdutos";
            public static string ObraEntrada = "ObraEntrada";
            public static string FolhaChecagem = "FolhaChecagem";
            /// <summary>
            /// Obras holds "Ordem de Serviço", a text unrelated to the field name. It also differs
            /// from TipoDocumentos.ORDEMSERVICO, "ORDEM DE SERVICO", in both case and the ç, so the
            /// two never compare equal.
            /// </summary>
            public static string Obras = "Ordem de Serviço";
            public static string ArtigosMaisSolicitados = "Artigos mais Solicitados";
            public static string RelatorioDocumento = "Relatório de Documentos";
            /// <summary>
            /// "Contas a pagar seguradora" begins with the text of ContaPagar, "Contas a pagar". A
            /// prefix or Contains check for ContaPagar therefore also matches this report.
            /// </summary>
            public static string RelatorioDocumentoSeguradora = "Contas a pagar seguradora"; 
            public static string NotaEntrega = "Nota de Entrega";
            public static string MapadeFerias = "Mapa de Férias";
            /// <summary>
            /// "FACTURA RECIBO PORTUARIO" uses spaces, while FACTURAPortuario above is the single
            /// token "FACTURAPortuario". They are unrelated strings despite the similar names.
            /// </summary>
            public static string Factura_ReciboPORTUARIO = "FACTURA RECIBO PORTUARIO";
            public static string Factura_ReciboContrato = "FACTURA RECIBO CONTRATO";
            public static string Folha_Pagamento = "Folha de Pagamento";
            public static string Fim_Contrato = "Fim de Contrato";
            /// <summary>
            /// Folha_Colectiva keeps the underscore in its value, "Folha_Colectiva", while
            /// Folha_Pagamento and Fim_Contrato turn theirs into spaces. Only the value itself
            /// shows which form a field uses.
            /// </summary>
            public static string Folha_Colectiva = "Folha_Colectiva";
            public static string ProdutoVendas = "ProdutoVendas";
        }
        /// <summary>
        /// Course-level labels in upper case with accents. Here and throughout, string and String
        /// name the same type (String is available through the using System at the top), so the
        /// mixed declarations change nothing.
        /// </summary>
        public class TipoCurso
        {
            public static string Iniciacao = "INICIAÇÃO";
            public static String Primario = "ENSINO PRIMÁRIO";
            public static String PrimeiroCiclo = "ENSINO SECUNDÁRIO DO I CICLO";
            public static String SegundoCiclo = "ENSINO SECUNDÁRIO DO II CICLO";
            public static String Superior = "ENSINO SUPERIOR";
        }
        /// <summary>
        /// School class labels. Sorted as plain strings, "10ª CLASSE" through "13ª CLASSE" come
        /// before "2ª CLASSE", because the first characters compared are '1' and '2'. Listing
        /// classes in numeric order needs the leading number parsed, or a separate ordering, rather
        /// than a text sort of these values.
        /// </summary>
        public class Classes
        {
            /// <summary>
            /// "Pré" is mixed case and carries an accent, unlike the upper-case "CLASSE" labels
            /// that follow. A case-insensitive comparison that does not account for accents still
            /// will not match "PRE".
            /// </summary>
            public static string Pre = "Pré";
              public static String PrimeiraClasse = "1ª CLASSE";
            public static String SegundaClasse = "2ª CLASSE";
            public static String TerceiraClasse = "3ª CLASSE";
            public static String QuartaClasse = "4ª CLASSE";
            public static String QuintaClasse = "5ª CLASSE";
            public static String SextaClasse = "6ª CLASSE";
            public static String SetimaClasse = "7ª CLASSE";
            public static String OitavaClasse = "8ª CLASSE";
            public static String NonaClasse = "9ª CLASSE";
            public static String DecimaClasse = "10ª CLASSE";
            public static String DecimaPrimeiraClasse = "11ª CLASSE";
            public static String DecimaSegundaClasse = "12ª CLASSE";
            public static String DecimaTerceiraClasse = "13ª CLASSE";
            /// <summary>
            /// The five year labels use a different ordinal mark and the mixed-case word "Ano",
            /// while the class labels above use "ª" and upper-case "CLASSE". The two groups do not
            /// form one sequence, and no shared pattern covers both.
            /// </summary>
            public static string PrimeiroAno = "1º Ano";
            public static string SegundoAno = "2º Ano";
            public static string TerceiroAno = "3º Ano";
            public static string QuartoAno = "4º Ano";
            public static string QuintoAno = "5º Ano";
        }

        /// <summary>
        /// Eight subject names. Each one pairs with a field of the same name in the nested
        /// Abreviacao class, so Disciplinas.X and Disciplinas.Abreviacao.X give the long and short
        /// text for one subject. The pairing exists only through matching field names, so adding a
        /// subject means adding it in both places.
        /// </summary>
        public class Disciplinas
        {
            public static string MATEMATICA = "MATEMÁTICA";
            public static string PORTUGUES = "PORTUGUÊS";
            public static string HISTORIA = "HISTÓRIA";
            /// <summary>
            /// FISICA and QUIMICA hold texts without accents, while MATEMÁTICA, PORTUGUÊS, HISTÓRIA
            /// and INGLÊS keep theirs. Comparing text that includes or omits accents therefore
            /// gives different results from one subject to the next.
            /// </summary>
            public static string FISICA = "FISICA";
            public static string BIOLOGIA = "BIOLOGIA";
            public static string QUIMICA = "QUIMICA";
            public static string GEOGRAFIA = "GEOGRAFIA";
            public static string INGLES = "INGLÊS";
            /// <summary>
            /// Short forms of three letters, except PORT, which has four. Because this class is
            /// nested, it is reached as Constante.Disciplinas.Abreviacao, and Abreviacao.MATEMATICA
            /// and Disciplinas.MATEMATICA are different fields of different types.
            /// </summary>
            public class Abreviacao
            {
                public static string MATEMATICA = "MAT";
                public static string PORTUGUES = "PORT";
                public static string HISTORIA = "HIS";
                public static string FISICA = "FIS";
                public static string BIOLOGIA = "BIO";
                public static string QUIMICA = "QUI";
                public static string GEOGRAFIA = "GEO";
                public static string INGLES = "ING";
            }
        }
        /// <summary>
        /// Seven degree labels in mixed case. PósGraduação and Graduação use accented letters in
        /// the field names themselves, which C# allows, so referring to them requires typing those
        /// characters.
        /// </summary>
        public class Grau
        {
            public static string Mestrado = "Mestrado";
            public static string Doutorado = "Doutorado";
            public static string PósGraduação = "Pós-Graduação";
            public static string Licenciatura = "Licenciatura";
            public static string Bacharelado = "Bacharelado";
            public static string Graduação = "Graduação";
            public static string EnsinoMedio = "Ensino Médio";


        }

        /// <summary>
        /// Four required-document labels. "BI FRENTE" and "BI VERSO" share the prefix "BI ", so
        /// StartsWith("BI") is true for both, and only exact comparison separates them.
        /// </summary>
        public class DocumentosRequisitados
        {
            public static string BI_FRENTE = "BI FRENTE";
            public static string BI_VERSO = "BI VERSO";
            public static string ATESTADO_MEDICO = "ATESTADO MÉDICO";         
            public static string CERTIFICADO = "CERTIFICADO";
        }
        /// <summary>
        /// Two period labels in upper case. Neither is a prefix of the other, so exact and prefix
        /// tests agree.
        /// </summary>
        public class PeriodoAvaliacao
        {
            public static string Trimestre = "TRIMESTRE";
            public static string Semestre = "SEMESTRE";

        }

        /// <summary>
        /// English day names. Each text equals the name of the matching System.DayOfWeek member, so
        /// DayOfWeek.Monday.ToString() equals WeekDays.Monday. Sunday is declared first, as in
        /// DayOfWeek, where Sunday is 0, although field order here carries no number.
        /// </summary>
        public class WeekDays
        {
            public static string Sunday = "Sunday";
            public static string Monday = "Monday";
            public static string Tuesday = "Tuesday";
            public static string Wednesday = "Wednesday";
            public static string Thursday = "Thursday";
            public static string Friday = "Friday";
            public static string Saturday = "Saturday";
        }
        /// <summary>
        /// Day names in Portuguese. The field names mix English (Sunday) and Portuguese (Segunda,
        /// Terça, Sabado), so a DayOfWeek value cannot be mapped onto this class by member name. A
        /// translation from WeekDays to DiaSemana has to be written out case by case.
        /// </summary>
        public class DiaSemana
        {
            public static string Sunday = "Domingo";
            public static string Segunda = "Segunda-feira";
            public static string Terça = "Terça-feira";
            public static string Quarta = "Quarta-feira";
            public static string Quinta = "Quinta-feira";
            public static string Sexta = "Sexta-feira";
            public static string Sabado = "Sábado";
        }
        /// <summary>
        /// "CAPITAL" is a prefix of "CAPITAL E JUROS". A StartsWith or Contains check for CAPITAL
        /// is therefore true for both values, and telling them apart needs an exact comparison.
        /// </summary>
        public class FormaReembolso
        {
            public static string CAPITAL = "CAPITAL";
            public static string CAPITALJUROS = "CAPITAL E JUROS";
        }
        /// <summary>
        /// Three upper-case labels that share no prefix. Exact, prefix and case-insensitive
        /// comparisons all separate them the same way.
        /// </summary>
        public class Situacao
        {
            public static string LIQUIDADA = "LIQUIDADA";
            public static string VENCIDA = "VENCIDA";
            public static string NORMAL = "NORMAL";
        }
        /// <summary>
        /// Month names in two languages, each set in its own nested class with twelve fields in
        /// calendar order. The field names in Descricao are Portuguese and those in NameOfMonth are
        /// English, so the sets are not linked by name. Pairing month n of one with month n of the
        /// other is left to the caller.
        /// </summary>
        public class Mes
        {
            /// <summary>
            /// Portuguese names in upper case. MARÇO keeps its Ç in both the field name and the
            /// value. .NET month formatting under a Portuguese culture produces lower case, such as
            /// "março", so it matches here only after ToUpperInvariant or an upper-casing under
            /// that culture.
            /// </summary>
            public class Descricao
            {
                public static string JANEIRO = "JANEIRO";
                public static string FEVEREIRO = "FEVEREIRO";
                public static string MARÇO = "MARÇO";
                public static string ABRIL = "ABRIL";
                public static string MAIO = "MAIO";
                public static string JUNHO = "JUNHO";
                public static string JULHO = "JULHO";
                public static string AGOSTO = "AGOSTO";
                public static string SETEMBRO = "SETEMBRO";
                public static string OUTUBRO = "OUTUBRO";
                public static string NOVEMBRO = "NOVEMBRO";
                public static string DEZEMBRO = "DEZEMBRO";
            }

            /// <summary>
            /// English names in upper case. .NET formatting under an English culture gives
            /// "January", which equals JANUARY only after upper-casing. Campo.NameOfMonth is a
            /// separate field whose value is the text "NameOfMonth" and is unrelated to these.
            /// </summary>
            public class NameOfMonth
            {
                public static string JANUARY = "JANUARY";
                public static string FEBRUARY = "FEBRUARY";
                public static string MARCH = "MARCH";
                public static string APRIL = "APRIL";
                public static string MAY = "MAY";
                public static string JUNE = "JUNE";
                public static string JULY = "JULY";
                public static string AUGUST = "AUGUST";
                public static string SEPTEMBER = "SEPTEMBER";
                public static string OCTOBER = "OCTOBER";
                public static string NOVEMBER = "NOVEMBER";
                public static string DECEMBER = "DECEMBER";
            }
           
        }
        public class Patrimonio
        {
            public static string MaterialInformatico = "";
            public static string Mobilia = "";
            public static string Electrodomestico = "";
            public static string EquipamentoComunicacao = "";
            public static string Imoblizados_Incorporio = "";
            public static string EquipamentoIndustrial = "";
            public static string EquipamentoAdministrativo = "";
        }
        /// <summary>
        /// A single profile name. Comparing a profile text with it is case-sensitive by default, so
        /// "Administrador" does not match ADMINISTRADOR.
        /// </summary>
        public class Perfil 
        {
            public static string ADMINISTRADOR = "ADMINISTRADOR";           
        }
        /// <summary>
        /// Document-type labels, mostly upper case with spaces. Several are prefixes of others:
        /// FACTURA of "FACTURA RECIBO", TRANSFERENCIA of the three transfer-of-value labels, and
        /// "TRANSFERENCIA DE VALOR" of its DEBITO and CREDITO variants. Only exact comparison keeps
        /// each of these apart.
        /// </summary>
        public class TipoDocumentos
        {


            /// <summary>
            /// For a document whose type text is "FACTURA RECIBO", tipo == FACTURA is false, but
            /// tipo.StartsWith(FACTURA) and tipo.Contains(FACTURA) are both true. A count of
            /// FACTURA documents made with a prefix test would include FACTURA RECIBO documents as
            /// well.
            /// </summary>
            public static string FACTURA = "FACTURA";
            public static string CONTRATO = "CONTRATO";
            public static string CONTRATOFuncionario = "CONTRATOFuncionario";
            public static string Factura_Recibo = "FACTURA RECIBO";
            public static string Microcredito = "MICROCREDITO";
            public static string PROFORMA = "PROFORMA";
            public static string ORCAMENTO = "ORCAMENTO";
            public static string CARREGAMENTO = "CARREGAMENTO CARTAO CLIENTE";
            public static string NOTA_DE_CREDITO = "NOTA DE CREDITO";
            public static string NOTA_DE_DEBITO = "NOTA DE DEBITO";
            /// <summary>
            /// CONSULTA_DE_MESA and ConsultaMesa hold the same text, as do Reserva and RESERVA
            /// further down. Either field of a pair can be used to write a value, and the value
            /// read back equals both.
            /// </summary>
            public static string CONSULTA_DE_MESA = "CONSULTA DE MESA";
            /// <summary>
            /// CREDITO and DEBITO carry a parenthesised part in their values, so the bare words
            /// "CREDITO" or "DEBITO" stored elsewhere do not equal them. Contains("CREDITO") is
            /// also true for "NOTA DE CREDITO" and "TRANSFERENCIA DE VALOR (CREDITO)".
            /// </summary>
            public static string CREDITO = "CREDITO (ENTRADA DE VALOR)";
            public static string DEBITO = "DEBITO (SAIDA DE VALOR)";
            public static string RECIBO = "RECIBO";
            public static string COMPRA = "COMPRA";
            public static string AJUSTOSTOCK =    "AJUSTO DE STOCK";
            public static string CAPITALINICIAL = "CAPITALINICIAL";
          public static String BAIXA = "BAIXA";
          public static String INVENTARIO = "INVENTARIO";
          public static string GUIA_DE_REMESSA = "GUIA DE REMESSA";
          public static string GUIA_DE_TRANSPORTE = "GUIA DE TRANSPORTE";
            public static string ConsultaMesa = "CONSULTA DE MESA";
            public static string Transferencia = "TRANSFERENCIA";
            public static string ORDEMSERVICO = "ORDEM DE SERVICO";
            public static string Reserva = "RESERVA";
            public static string Salario = "SALARIOS";
            /// <summary>
            /// TRANSFERENCIADEVALOR, two lines down, is a prefix of this value and the next.
            /// "TRANSFERENCIA DE VALOR (DEBITO)".StartsWith("TRANSFERENCIA DE VALOR") is true, so a
            /// prefix test groups all three, while == picks exactly one.
            /// </summary>
            public static string TransferenciaDebito = "TRANSFERENCIA DE VALOR (DEBITO)";
            public static string TransferenciaCredito = "TRANSFERENCIA DE VALOR (CREDITO)";
            public static string TRANSFERENCIADEVALOR = "TRANSFERENCIA DE VALOR";


            /// <summary>
            /// The slash is part of the value. Any code that builds a file path or splits text on
            /// "/" using this label would treat it as a separator.
            /// </summary>
            public static string MatriculaConfirmacao = "MATRICULA/CONFIRMACAO";
            public static string MarcacaoConsula = "MARCACAO DE CONSULTA";

            public static string DEVOLUCAO_AO_FORNECEDOR = "DEVOLUCAO AO FORNECEDOR";
            public static string PAGAMENTO_FORNECEDOR = "PAGAMENTO AO FORNECEDOR";
            public static string RESERVA = "RESERVA";
            public static string NotaEntrega = "NOTA DE ENTREGA";
            public static string DEPOSITO_CONTA_CORRENTE = "DEPOSITO CONTA CORRENTE";
            public static string NOTA_DE_PAGAMENTO = "NOTA DE PAGAMENTO";




        }
        /// <summary>
        /// SQL column type fragments, written as they appear in a column definition. Some are
        /// generic (int, text, varchar(n), decimal(p,s), date). Others belong to one engine:
        /// LONGBLOB, LONGTEXT and mediumtext are MySQL types, image and datetime are SQL Server
        /// types, and bytea is PostgreSQL's binary type. Picking the right variant for the
        /// connected engine is up to the code that builds the statement.
        /// </summary>
        public class TipodeDados
        {
            public static String INTEIRO = "int";
            /// <summary>
            /// A varchar(n) column holds up to n characters (n bytes on SQL Server). Here that is
            /// 200 for TEXTOCURTO, 500 for TEXTO and 20 for TEXTOPEQUENO. Longer input is rejected
            /// or cut by the database, depending on its settings.
            /// </summary>
            public static String TEXTOCURTO = "varchar(200)";
            public static String TEXTOLONGO = "text";
            /// <summary>
            /// decimal(18,2) keeps 18 digits in total, 2 of them after the point, leaving 16 before
            /// it. The largest storable value is 9999999999999999.99, and an input of 12.345 is
            /// rounded to 12.35.
            /// </summary>
            public static string DECIMAL2 = "decimal(18,2)";
            /// <summary>
            /// decimal(18,4) keeps 4 fractional digits and 14 integer digits. An input of 1.23456
            /// is stored as 1.2346.
            /// </summary>
            public static string DECIMAL4 = "decimal(18,4)";
            /// <summary>
            /// DECIMAL(30,20) keeps 20 fractional digits but only 10 integer digits, so any value
            /// of 10000000000 or more does not fit. A precision of 30 is within the limits of both
            /// SQL Server (38) and MySQL (65).
            /// </summary>
            public static string DECIMAL20 = "DECIMAL(30,20)";
            /// <summary>
            /// Three binary-column fragments, one per engine: bytea, LONGBLOB and image. Each is
            /// valid only on its own engine; for example, MySQL rejects image and SQL Server
            /// rejects LONGBLOB.
            /// </summary>
            public static string IMAGEM = "bytea";
            public static string IMAGEMMYSQL = "LONGBLOB";
            public static string IMAGEMSQL = "image";
            public static string DATA = "date";
            /// <summary>
            /// timestamp is a date-and-time type in MySQL and PostgreSQL. On SQL Server it is a
            /// synonym for rowversion, an automatically maintained binary counter, so a
            /// date-and-time column there uses DATATIMESQL, which holds datetime.
            /// </summary>
            public static string DATATIME = "timestamp";
            public static string DATATIMESQL = "datetime";
            public static string TEXTO = "varchar(500)";
            /// <summary>
            /// CHAR1 is written as varchar(1), a variable-length type holding at most one
            /// character, not as a fixed-length char(1).
            /// </summary>
            public static string CHAR1 = "varchar(1)";
            public static string TEXTOPEQUENO = "varchar(20)";
            /// <summary>
            /// LONGTEXT and mediumtext are MySQL types, holding up to about 4 GB and 16 MB
            /// respectively. Neither is a valid column type on SQL Server.
            /// </summary>
            public static string TEXTOLONGOMYSQL = "LONGTEXT";
            public static string TEXTOMEDIUN = "mediumtext";


        }
        /// <summary>
        /// Eighteen province names in upper case without accents. Two-word names have an underscore
        /// in the field name and a space in the value; for example, Cuando_Cubango holds "CUANDO
        /// CUBANGO". Building a value from a field name through reflection would need that
        /// substitution.
        /// </summary>
        public class Provincia
        {
            public static string Bengo = "BENGO";
            public static string Benguela ="BENGUELA";
            public static string Bie = "BIE";
            public static string Cabinda = "CABINDA";
            public static string Cuando_Cubango = "CUANDO CUBANGO";
            public static string Cuanza_Norte = "CUANZA NORTE";
            public static string Cuanza_Sul = "CUANZA SUL";
            public static string Cunene = "CUNENE";
            public static string Huambo = "HUAMBO";
            public static string Huila = "HUILA";
            public static string Luanda = "LUANDA";
            public static string Lunda_Norte = "LUNDA NORTE";
            public static string Lunda_Sul = "LUNDA SUL";
            public static string Malanje = "MALANJE";
            public static string Moxico = "MOXICO";
            public static string Namibe = "NAMIBE";
            public static string Uige = "UIGE";
            public static string Zaire = "ZAIRE";


        }
        /// <summary>
        /// Two labels for where a promotion applies, the product or the document total. Both start
        /// with "SOBRE O", so a prefix test on those words cannot tell them apart.
        /// </summary>
        public class Promocoes
        {
            public static string Produtos = "SOBRE O PRODUTO";
            public static string Documento = "SOBRE O TOTAL DO DOCUMENTO";
        }
        /// <summary>
        /// With no explicit values, members are numbered from 0 in declaration order: FACTURARECIBO
        /// is 0, FACTURA is 1, and so on up to NOPOS at 11. If these numbers are stored or passed
        /// anywhere, inserting a member before the end renumbers every later member and changes the
        /// meaning of saved values, while appending at the end keeps them. ToString() returns the
        /// member name, such as "GUIADEREMESSA", which differs from the TipoDocumentos text "GUIA
        /// DE REMESSA".
        /// </summary>
        public enum POSTYPE
        {
            FACTURARECIBO,
            FACTURA,
            /// <summary>
            /// The three members containing RASCUNHO are numbered 2, 3 and 4. A range test such as
            /// v &gt;= FACTURARASCUNHO &amp;&amp; v &lt;= CONVERSAORASCUNHOFACTURARECIBO covers
            /// exactly these three only while they stay adjacent in this order.
            /// </summary>
            FACTURARASCUNHO,
            CONVERSAORASCUNHOFACTURA,
            CONVERSAORASCUNHOFACTURARECIBO,
            PROFORMA,
            ORCAMENTO,
            GUIATRANSPORTE,
            GUIADEREMESSA,
            NOTADECREDITO,
            /// <summary>
            /// Casting any int to POSTYPE compiles even without a matching member. (POSTYPE)12 is a
            /// valid value whose ToString() is "12". Enum.IsDefined returns true only for 0 through
            /// 11, so it separates a declared member from an out-of-range number.
            /// </summary>
            NOTADEDEBITO,
            /// <summary>
            /// Fora do ponto de venda (por exemplo a autorização pedida noutro ecrã).
            /// </summary>
            NOPOS
        }
        /// <summary>
        /// Sixteen members numbered 0 to 15 in declaration order, with CLIENTES at 0 and ANO_LETIVO
        /// at 15. The same renumbering rule as for POSTYPE applies to any stored numbers.
        /// ToString() and Enum.Parse use the names exactly as written, so UTULIZADORES must be
        /// spelled that way when parsing text. Enum.Parse is case-sensitive unless its ignoreCase
        /// argument is true.
        /// </summary>
        public enum TipoEntidade 
        {
            CLIENTES, 
            FORNECEDORES, 
            UTULIZADORES, 
            FUNCIONARIOS,
            SEGURADORAS,
            TECNICOS,
            ESTUDANTES,
            PROFESSORES,
            ESTUDANTES_SEM_MATRICULA,
            PROFESSOR_LIVRE,
            MATRICULADOS,
            CLIENTES_COM_CONTRATO,
            ENCARREGADO,
            CARTAO,
            POR_CONFIRMAR,
            ANO_LETIVO
            
        }

        /// <summary>
        /// Table-name texts. Many values equal their field names, but a number differ in case or
        /// ending: Guia holds "Guias", Conf_assistente holds "Conf_assistentes", Lote holds
        /// "Lotes", and geconf_papelrl_main holds "conf_papel". Only the value reaches a query or
        /// comparison, so nameof on a field does not give the same text.
        /// </summary>
        public class Tabela
        {
            public static string PerfilAcessos = "PerfilAcessos";
            public static string Acessos = "Acessos";
            public static string DocumentoSaida = "DocumentoSaida";
            public static string TipoEntidades = "TipoEntidades";
            public static string TransferenciaProdutoArmazem = "TransferenciaProdutoArmazem";
            public static string DocumentoNotaCredito = "DocumentoNotaCredito";
            public static string DocumentoNotaDebito = "DocumentoNotaDebito";
            public static string Perfil = "Perfil";
            public static string Empresas = "Empresas";
            public static string PagamentoConta = "PagamentoConta";
            public static string PagamentoFornecedor = "PagamentoFornecedor";
            public static string FormaPagamentoContaBancaria = "FormaPagamentoContaBancaria";
            public static string FormaPagamento = "FormaPagamento";
            public static string ContaBancaria = "ContaBancaria";
            public static string ImpostoTaxa = "ImpostoTaxa";
            public static string Impostos = "Impostos";
            public static string StockSaida = "StockSaida";



            public static string StockSaidaEntrada = "StockSaidaEntrada";
            public static string StockInventario = "StockInventario";
            public static string StockSaidaTecnico = "StockSaidaTecnico";
            public static string EntradaLote = "EntradaLote";
            public static string StockEntrada = "StockEntrada";
            public static string Stock = "Stock";
            public static string ProdutoUnidade = "ProdutoUnidade";
            public static string Entidades = "Entidades";
            public static string Moradas = "Moradas";
            public static string Usuarios = "Usuarios";
            public static string LogUsuario = "LogUsuario";
            public static string MaquinaModulo = "MaquinaModulo";
            public static string UsuarioArmazem = "UsuarioArmazem";
            public static string Funcionarios = "Funcionarios";
            public static string EstadoCivil = "EstadoCivil";
            public static string Sexos = "Sexos";
            public static string Conf_assistente = "Conf_assistentes";
            public static string Guia = "Guias";
            public static string Numeroserie = "Numeroseries";
            public static string Pagamentorecibo = "Pagamentorecibos";
            public static string Pagamentos = "Pagamentos";
            public static string Passowordexpi = "Passowordexpis";
            public static string Perguntas = "Perguntas";
            public static string produtoconfecionavel = "Produtoconfecionavel";
            public static string produtoretalho = "Produtoretalho";
            public static string movvendaprodutoretalho = "Movvendaprodutoretalho";
            public static string produtocontrol = "Produtocontrol";
            public static string promocao = "Promocao";
            public static string promocaoprodutos = "Promocaoprodutos";
            /// <summary>
            /// rascunho holds the plural "Rascunhos", while rascunhoconsertidos holds
            /// "Rascunhoconsertidos". In each case the value, starting with a capital R, is the
            /// text that gets used, not the lower-case field name.
            /// </summary>
            public static string rascunho = "Rascunhos";
            public static string rascunhoconsertidos = "Rascunhoconsertidos";
            public static string reajuste = "Reajuste";
            public static string recibo = "Recibo";
            public static string seriehistorico = "Seriehistorico";
            public static string seriesusados = "Seriesusados";
            public static string Servicosarmazem = "Servicosarmazem";
            public static string transferenciaproduto = "Transferenciaproduto";
            public static string transferenciavalor = "Transferenciavalor";
            public static string versaobd = "Versaobd";
            public static string rest_consultamesas = "Vest_consultamesas";
            public static string rest_garson = "Rest_garson";
            public static string rest_movmesas = "Rest_movmesas";
            public static string rest_reservamesas = "Rest_reservamesas";
            public static string chaveserver = "Chaveserver";
            public static string Mesas = "Mesas";
            public static string Mesa_Conta = "Mesa_Conta";
            public static string Ordens_Servicos = "Ordens_Servicos";
            public static string Tipo_Pecas = "Tipo_Pecas";
            public static string Marcas = "Marcas";
            public static string EstadoPecas = "EstadoPecas";
            public static string Pecas_Ordem = "Pecas_Ordem";
            public static string Contrato = "Contrato";
            public static string PagamentoContrato = "PagamentoContrato";
            public static string SubMesas = "SubMesas";
            public static string Cambios = "Cambios";
            public static string Notificacoes = "Notificacoes";
            public static string Bancos = "Bancos";
            /// <summary>
            /// cliente holds "Clientes". Tabela has no field named Clientes, so this field is the
            /// one that carries that text.
            /// </summary>
            public static string cliente = "Clientes";
            /// <summary>
            /// limitclientes and Limitclientes, further down, differ only in the case of their
            /// first letter, and so do their values. C# treats them as two fields and two strings.
            /// Whether they refer to one table or two depends on how the database engine treats
            /// identifier case, which varies between engines and settings.
            /// </summary>
            public static string limitclientes = "limitclientes";
            public static string Tipopromocao = "Tipopromocao";
            public static string Notacredito = "Notacredito";
            public static string Notasaida = "Notasaida";
            public static string Iventarilotes = "Iventarilotes";
            public static string Iventarinumeroserie = "Iventarinumeroserie";
            /// <summary>
            /// Licencas and licencas, further down, follow the same pattern: two values that differ
            /// only in the case of the first letter.
            /// </summary>
            public static string Licencas = "Licencas";
            public static string Limitclientes = "Limitclientes";
            public static string Lote = "Lotes";
            public static string Moeda = "Moeda";
            public static string Movdesvolver = "Movdesvolver";
            /// <summary>
            /// Movvendaprodutoretalho repeats the value of movvendaprodutoretalho above, and
            /// Produtoretalho below repeats the value of produtoretalho. Each pair differs only in
            /// field-name case and gives one string.
            /// </summary>
            public static string Movvendaprodutoretalho = "Movvendaprodutoretalho";
            public static string Movvendas = "Movvendas";
            public static string Rest_movpartilhamesa = "Rest_movpartilhamesa";
            public static string Rest_mesas = "Rest_mesas";
            public static string Rest_areaconsumo = "Rest_areaconsumo";
            public static string Produtoretalho = "Produtoretalho";
            public static string Iventarioproduto = "Iventarioproduto";
            public static string Produtos = "Produtos";
            public static string licencas = "licencas";
            public static string Motivoisensao = "Motivoisensao";
            public static string Unidades = "Unidades";
            public static string Tema = "Tema"; 
            public static string Permicoes = "Permicoes";
            public static string Armazem = "Armazem";
            public static string Armazempermicao = "Armazempermicao";
            public static string guiaremessa = "guiaremessa"; 
            public static string Modulos = "Modulos";
            public static string Veiculos = "Veiculos";
            public static string Combustivel = "Combustivel";
            public static string Documentos = "Documentos";
            public static string documentoanulados = "documentoanulados";
            public static string contacto = "contacto"; 
            public static string endereco = "endereco";
            public static string regimetributacao = "regimetributacao";
            public static string TurnoVendedor = "TurnoVendedor";
            /// <summary>
            /// The field name geconf_papelrl_main and its value "conf_papel" differ in form.
            /// Conf_papel, further down, holds "Conf_papel", which differs from this value only in
            /// the case of the first letter.
            /// </summary>
            public static string geconf_papelrl_main = "conf_papel";
            /// <summary>
            /// Tabela.Estado and Campo.Estado both hold "Estado", so the strings are equal and only
            /// the class used separates them.
            /// </summary>
            public static string Estado  = "Estado";
            public static string Local = "Local";
            public static string Fornecedor = "Fornecedor";
            public static string nacionalidade = "nacionalidade";
            public static string Familias = "Familias";
            public static string Finalidadepagamento = "Finalidadepagamento";
            public static string admnexfuncionario = "admnexfuncionario";
            public static string Conf_sistemdesempenho = "Conf_sistemdesempenho";
            public static string Conf_seguranca = "Conf_seguranca";
            public static string Conf_print = "Conf_print";
            public static string Conf_financa = "Conf_financa";
            public static string Conf_papel = "Conf_papel";
            public static string SincronizadorRemoto = "SincronizadorRemoto";
            public static string Conf_postovenda = "Conf_postovenda";
            public static string Paises = "Paises";
            public static string Provincias = "Provincias";
            public static string Municipios = "Municipios";
            public static string TipoDocumento = "TipoDocumento";
            /// <summary>
            /// confirmarturno is one of the entries whose value is all lower case, along with
            /// guiaremessa, documentoanulados, contacto, endereco, regimetributacao and
            /// nacionalidade. Where table names are case-sensitive, exactly this casing is
            /// required.
            /// </summary>
            public static string confirmarturno = "confirmarturno";



        }

        /// <summary>
        /// Identifier texts, several hundred of them, not sorted. Most values equal their field
        /// names, but some differ, and some values are shared by two fields. For example, Regime
        /// and RegimeIva both hold "Regime", Tipo and tipo both hold "Tipo", and Usessl holds
        /// "UseSSl". The value, not the field name, is what any comparison sees.
        /// </summary>
        public class Campo
        {

            public static string Codigo = "Codigo";
            public static string CodArmazemOrigem = "CodArmazemOrigem";
            public static string CodArmazemDestino = "CodArmazemDestino";
            public static string Idreservamesas = "Idreservamesas";
            public static string Idchave = "Idchave";
            public static string MoedaOrigem = "MoedaOrigem";
            public static string MoedaDestino = "MoedaDestino";
            public static string ValorOrigem = "ValorOrigem";
            public static string ValorPretendido = "ValorPretendido";
            public static string IdCambio = "IdCambio";
            public static string IdBanco = "IdBanco";
            public static string Datacadastro = "Datacadastro";
            public static string Username = "Username";
            public static string Password = "Password";
            public static string OldPassword = "OldPassword";
            public static string StatusPass = "StatusPass";
            public static string SomentePOS = "SomentePOS";
            public static string DataAnulacao = "DataAnulacao";
            public static string CodPeriodoAvaliacao = "CodPeriodoAvaliacao";
            public static string QtdePeriodoAvaliacao = "QtdePeriodoAvaliacao";
            public static string CodCriterioAvaliacao = "CodCriterioAvaliacao";
            public static string CodProva = "CodProva";
            public static string CodVia = "CodVia";
            public static string CodQuestionarioProcedimento = "CodQuestionarioProcedimento";
            public static string CodQuestionarioProduto = "CodQuestionarioProduto";
            public static string CodAgendasHorarioPaciente = "CodAgendasHorarioPaciente";
            public static string CodCategoria = "CodCategoria";
            public static string CodCor = "CodCor";
            public static string CodigoProcedimento = "CodigoProcedimento";
            public static string CodOrigem = "CodOrigem";
            public static string CodProcedimentoConvenio = "CodProcedimentoConvenio";
            public static string CodLocalizacaopaciente = "CodLocalizacaopaciente";
            public static string CodConfirmarAngenda = "CodConfirmarAngenda";
            public static string CodTipoSanguino = "CodTipoSanguino";
            public static string CodFatorRh = "CodFatorRh";
            public static string CodEscolaridade = "CodEscolaridade";
            public static string CodConvenio = "CodConvenio";
            public static string Falecido = "Falecido";
            public static string DataObito = "DataObito";
            public static string EnvioMensagem = "EnvioMensagem";
            public static string Mensagem = "Mensagem";
            public static string EnvioEmail = "EnvioEmail";
            public static string CodModoPosologia = "CodModoPosologia";
            public static string CodNavio = "CodNavio";
            public static string CodVezesPosologia = "CodVezesPosologia";
            public static string CodDuracaoPosologia = "CodDuracaoPosologia";
            public static string CodDiasPosologia = "CodDiasPosologia";
            public static string CodTipoMedicamento = "CodTipoMedicamento";
            public static string QtdadePosologia = "QtdadePosologia";
            public static string QtdadeDia = "QtdadeDia";
            public static string ValorTuss = "ValorTuss";
            public static string CodigoTuss = "CodigoTuss";
            public static string Fundo = "Fundo";
            public static string Letra = "Letra";
            public static string CodServico = "CodServico";
            public static string Formula = "Formula";
            public static string Periodo = "Periodo";
            public static string Partida = "Partida";
            public static string Destino = "Destino";
            public static string PercentagemAprovacao = "PercentagemAprovacao";
            public static string NotaMinimaAprovar = "NotaMinimaAprovar";
            public static string NotaMinimaRecurso = "NotaMinimaRecurso";
            public static string MenorNota = "MenorNota";
            public static string MaiorNota = "MaiorNota";
            public static string MaxNegativa = "MaxNegativa";
            public static string AprovacaoPorMedia = "AprovacaoPorMedia";
            public static string CodIndicacao = "CodIndicacao";
            public static string Kilometragem = "Kilometragem";
            public static string CodArea = "CodArea";
            public static string CodArea_Oficina = "CodArea_Oficina";
            public static string CodLicenca = "CodLicenca";
            public static string Ticket = "Ticket";
            public static string TicketPequena = "TicketPequena";
            public static string A4 = "A4";
            public static string CPU = "CPU";
            public static string imagemS = "imagemS";
            public static string TemMulta = "TemMulta";
            public static string imagemP = "imagemP";
            public static string Motherboard = "Motherboard";
            public static string ImpressoraPadrao = "ImpressoraPadrao";
            public static string Descricao = "Descricao";
            public static string Ndoc = "Ndoc";
            public static string DataAbertura = "DataAbertura";
            public static string DataFecho = "DataFecho";
            public static string ValorInicial = "ValorInicial";
            public static string ValorFinalBank = "ValorFinalBank";
            public static string ValorFinalCash = "ValorFinalCash";
            public static string ValorInformado = "ValorInformado";
            public static string Ip = "Ip";
            public static string CodRecibo = "CodRecibo";
            public static string IdSeriehistorico = "IdSeriehistorico";
            public static string Idtransferenciaproduto = "Idtransferenciaproduto";
            public static string CodPagamento = "CodPagamento";
            public static string IdpagamentoCredito = "IdpagamentoCredito";
            public static string IdpagamentoDebito = "IdpagamentoDebito";
            public static string Descricaopagamento = "Descricaopagamento";
            public static string Datapagamento = "Datapagamento";
            public static string CodForma = "CodForma";
            public static string Dataconversao = "Dataconversao";
            public static string CodConsulta = "CodConsulta";
            public static string Codentradasaida = "Codentradasaida";
            public static string CodFacturarascunho = "CodFacturarascunho";
            public static string CodDocumentoconsertido = "CodDocumentoconsertido";
            public static string CodNumeroserie = "CodNumeroserie";
            public static string CodDocNotacredito = "CodDocNotacredito";
            public static string CodRetalho = "CodRetalho";
            /// <summary>
            /// CodMovvendas holds "Codmovvendas", with a lower-case m. An ordinal comparison with
            /// text spelled like the field name therefore returns false, and CodMovenda, further
            /// down, is a different string again.
            /// </summary>
            public static string CodMovvendas = "Codmovvendas";
            public static string Idmovpartilhamesa = "Idmovpartilhamesa";
            public static string CodCliente = "CodCliente";
            public static string Checkin = "Checkin";
            /// <summary>
            /// CheckOut holds "CheckOut", while Checkout, near the end of this class, holds
            /// "Checkout". The two fields can coexist because C# names are case-sensitive, and
            /// their values are unequal under ordinal comparison.
            /// </summary>
            public static string CheckOut = "CheckOut";
            public static string Chave = "Chave";
            public static string IdMesa = "IdMesa";
            public static string Idmesas = "Idmesas";
            public static string IdPartilha = "IdPartilha";
            public static string Idareaconsumo = "Idareaconsumo";
            public static string Cadeiras = "Cadeiras";
            public static string Venda = "Venda";
            public static string Iddocumentoanulados = "Iddocumentoanulados";
            public static string Idempresa = "Idempresa";
            public static string CodDocType = "CodDocType";
            public static string IdTipoDoc = "IdTipoDoc";
            public static string Clausula = "Clausula";
            public static string TipoDeIdentificacao = "TipoDeIdentificacao";
            public static string codSalario = "codSalario";
            public static string NumeroDeIdentificacao = "NumeroDeIdentificacao";
            public static string Nome = "Nome";
            public static string Cargo = "Cargo";
            public static string Genero = "Genero";
            public static string Cabecalho = "Cabecalho";
            public static string Utilizador = "Utilizador";
            public static string EstadoCivil = "EstadoCivil";
            public static string CodEstado = "CodEstado";
            public static string CodSubMesa = "CodSubMesa";
            public static string Apaga = "Apaga";
            public static string Nivel = "Nivel";
            public static string IdEstadoveiculo = "IdEstadoveiculo";
            public static string IdEstadocaixa = "IdEstadocaixa";
            public static string IdModulo = "IdModulo";
            public static string Imagem = "Imagem";
            public static string CodNacionalidade ="CodNacionalidade";
     
            public static string Senha = "Senha";
            /// <summary>
            /// DataDeNascimento and DataNascimento, a little further down, are different texts. A
            /// record written under one is not found by a lookup that uses the other.
            /// </summary>
            public static string DataDeNascimento = "DataDeNascimento";
            public static string TipoEntidade = "TipoEntidade";
            public static string CodPerfil = "CodPerfil";
       
            public static string Multa = "Multa";
             
            public static string status = "status";

            public static string CodTurma = "CodTurma";
          
            public static string CodPolo = "CodPolo";
        
            public static string CodPeriodoHorarios = "CodPeriodoHorarios";
            public static string CodProfessorDisciplina = "CodProfessorDisciplina";
            public static string CodTipoEntidade = "CodTipoEntidade";

            public static string Contribuinte = "Contribuinte";
            public static string DataNascimento = "DataNascimento";
            public static string Total = "Total";
            public static string QuantidadaMax = "QuantidadaMax";
            public static string Nomecliente = "Nomecliente";
            public static string Obsvenda = "Obsvenda";
            public static string Promocao ="Promocao"; 
            public static string Internacional = "Internacional";
            public static string Manutencao = "Manutencao";
            public static string CodEntidade = "CodEntidade"; 
            public static string CodOrdem = "CodOrdem"; 
            public static string CodPeca = "CodPeca"; 
            public static string CodCartao  = "CodCartao"; 
            public static string CodEncarregado = "CodEncarregado"; 
            public static string CodSeguradora = "CodSeguradora"; 
            public static string Abreviatura = "Abreviatura"; 
            public static string Financeiro = "Financeiro";
            public static string Estoque = "Estoque";
            public static string Financa = "Financa";
            public static string Stock = "Stock";
            public static string Pos = "Pos";
            public static string ContaCorrente = "ContaCorrente";
            public static string UltimoAcesso = "UltimoAcesso";
            public static string Versao = "Versao";
            public static string Data = "Data";
            public static string CodEmpresa = "CodEmpresa";
            public static string CodFeria = "CodFeria";



            public static string DataFabrico = "DataFabrico";
            public static string DataValidade = "DataValidade";
            public static string UsarAnte = "UsarAnte";
            public static string CodAgenda = "CodAgenda";
            public static string Hora = "Hora";
            public static string Ordem = "Ordem";
            public static string CodObraViatura = "CodObraViatura";
            public static string ConsumidorFinal = "ConsumidorFinal";
            public static string CodUsuario = "CodUsuario";
            public static string CodSupervisor = "CodSupervisor";
            public static string CodTurno = "CodTurno";
            public static string CodTipoDocumento = "CodTipoDocumento";
            public static string Estado = "Estado";
            public static string Nacionalidade = "Nacionalidade";
            public static string IdPapel = "IdPapel";

            public static string IdNacionalidade = "IdNacionalidade";
            /// <summary>
            /// Eight short values, FT through FR, each equal to its own field name. ORC is the only
            /// one with three letters.
            /// </summary>
            public static string FT = "FT";
            public static string RC = "RC";
            public static string ORC = "ORC";
            public static string PF = "PF";
            public static string OT = "OT";
            public static string PD = "PD";
            public static string OS = "OS";
            public static string FR = "FR";
            public static string Idposto = "Idposto";
            public static string Quantidade = "Quantidade";
            public static string Insufiente = "Insufiente";
            public static string Modograde = "Modograde";
            public static string Idseguranca = "Idseguranca";
            public static string Monstraimposto = "Monstraimposto";
            public static string Ordenaralfabeto = "Ordenaralfabeto";
            public static string Leitorbarra = "Leitorbarra";
            public static string Qualidade = "Qualidade";
            public static string CopiasTictet = "CopiasTictet";
            public static string Saidaporpedido = "Saidaporpedido";
            public static string CopiasA4 = "CopiasA4";
            public static string Visualizar = "Visualizar";
            public static string DescricaoPedido = "DescricaoPedido";
            public static string CopiasPedido = "CopiasPedido";
            public static string Diaexpiracao = "Diaexpiracao";
            public static string Minimo = "Minimo";
            public static string Comprar = "Comprar";
            public static string Maiscula = "Maiscula";
            public static string TipoGuia = "TipoGuia";
            public static string LocalOrigem = "LocalOrigem";
            public static string LocalDestino = "LocalDestino";
            public static string DataEntrega = "DataEntrega";
            public static string VeiculoId = "VeiculoId";
            public static string DocumentoId = "DocumentoId";
            public static string Idguiaremessa ="Idguiaremessa";
            public static string IdVeiculo = "IdVeiculo";
            public static string Qtd = "Qtd";
            public static string Unidade = "Unidade";
            public static string CodProdutoRetalho = "CodProdutoRetalho";
            public static string CodProdutoGrosso = "CodProdutoGrosso";
            public static string Quantiadade = "Quantiadade";
            public static string Precounitario = "Precounitario";
            public static string QtdEntrada = "QtdEntrada";
            public static string QtdAtual = "QtdAtual";
            public static string CodBarra = "CodBarra";
            public static string CodUpc = "CodUpc";
            public static string EstadoIva = "EstadoIva";
            public static string MotivoIsensao = "MotivoIsensao";
            public static string CodIventario = "CodIventario";
            public static string Idlicencas = "Idlicencas";
            /// <summary>
            /// licencasK and licencasK2 to licencasK5 are five values, each equal to its field
            /// name. There is no licencasK1.
            /// </summary>
            public static string licencasK = "licencasK";
            public static string licencasK2 = "licencasK2";
            public static string licencasK3 = "licencasK3";
            public static string licencasK4 = "licencasK4";
            public static string licencasK5 = "licencasK5";
            /// <summary>
            /// LimiteDebito here and Limitedebito further down differ only in the case of one
            /// letter, as do their values. Tabela has the same pattern with limitclientes and
            /// Limitclientes.
            /// </summary>
            public static string LimiteDebito = "LimiteDebito";
            public static string EstMin = "EstMin";
            public static string EstMax = "EstMax";
            public static string Localizacao = "Localizacao";
            public static string CodCombustivel = "CodCombustivel";
            public static string Numero = "Numero";
            public static string Entradacadastro = "Entradacadastro";
            public static string Municipio = "Municipio";
            public static string Bairro = "Bairro";
            public static string ValorReajustado = "ValorReajustado";
            public static string DataReajuste = "DataReajuste";
            public static string SupervisorCod = "SupervisorCod";
            public static string Relatonline = "Relatonline";
            public static string Recalcular = "Recalcular";
            public static string Otimizar = "Otimizar";
            public static string CodFormapagamento = "CodFormapagamento";
            public static string CodContabancaria = "CodContabancaria";
            public static string Borderox = "Borderox";
            public static string Manutensao = "Manutensao";
            public static string Eliminarsegur = "Eliminarsegur";
            public static string Eliminarsegurdia = "Eliminarsegurdia";
            public static string IdFamilia = "IdFamilia";
            public static string ModuloFK = "ModuloFK";
            public static string Codfinalidadepagamento = "Codfinalidadepagamento";
            public static string Menoscula = "Menoscula";
            public static string Dataentrada = "Dataentrada";
            public static string IdMoeda = "IdMoeda";
            public static string Idmovdesvolver = "Idmovdesvolver";
            public static string CodMovenda = "CodMovenda";
            public static string Qt = "Qt";
            public static string QTMax = "QTMax";
            public static string Especial = "Especial";
            public static string Copiaauto = "Copiaauto";
            public static string VisualizarPedido = "VisualizarPedido";
            public static string Cor = "Cor";
            public static string DescricaoTicktet = "DescricaoTicktet";
            public static string DescricaoA4 = "DescricaoA4";
            public static string IdPrint = "IdPrint";
            public static string Altenativo = "Altenativo";
            public static string permicaoVendas = "permicaoVendas";
            public static string permicaoFinancas = "permicaoFinancas";
            public static string permicaousuarios = "permicaousuarios";
            public static string permicaoCadastro = "permicaoCadastro";
            public static string permicaoProdutos = "permicaoProdutos";
            public static string permicaoMeuturno = "permicaoMeuturno";
            public static string permicaoRelatorios = "permicaoRelatorios";
            public static string permicaoOutros = "permicaoOutros";
            public static string Idfuncionario = "Idfuncionario";
            public static string Idfinanca = "Idfinanca";
            public static string Idsistem = "Idsistem";
            public static string Ouvindo = "Ouvindo";
            public static string Velocidade = "Velocidade";
            public static string Volume = "Volume";
            public static string Lercaixa = "Lercaixa";
            public static string Limitedebito = "Limitedebito";
            public static string SeloImposto = "SeloImposto";
            public static string NumDocumento = "NumDocumento";
            public static string Usar = "Usar";
            public static string Voz = "Voz";
            public static string Confianca = "Confianca";
            public static string DataVencimento = "DataVencimento";
            public static string SimboloMoeda = "SimboloMoeda";
            public static string NomeEmpresa = "NomeEmpresa";
            public static string TelefoneEmpresa = "TelefoneEmpresa";
            public static string EmailEmpresa = "EmailEmpresa";
            public static string SiteEmpresa = "SiteEmpresa";
            public static string EnderecoEmpresa = "EnderecoEmpresa";
            public static string Enderecodisposicao = "Enderecodisposicao";
            public static string NomeUsuario = "NomeUsuario";
            public static string Nomeentidade = "Nomeentidade";
            public static string Enderecoentidade = "Enderecoentidade";
            public static string ContribuenteEmpresa = "ContribuenteEmpresa";
            public static string LogoEmpresa = "LogoEmpresa";
            public static string ContribuenteEntidade = "ContribuenteEntidade";
            public static string ScriptConta = "ScriptConta";
            public static string Carteira = "Carteira";
            public static string Sigla = "Sigla";
            public static string IdPassword = "IdPassword";
            public static string Via = "Via";
            public static string Viagem = "Viagem";
            public static string Manifesto = "Manifesto";
            public static string Hash = "Hash";
            public static string Modulo = "Modulo";
            public static string Morada = "Morada";
            public static string PorPagar = "PorPagar";
            public static string LocalEntrega = "LocalEntrega";
            public static string NumeroVenda = "NumeroVenda";
            public static string Ano = "Ano";
            public static string CodSala = "CodSala";
            public static string CodPeriodo = "CodPeriodo";
            public static string TotalAlunos = "TotalAlunos";
            public static string Inscritos = "Inscritos";
            public static string Abertura = "Abertura";
            public static string Fecho = "Fecho";
            public static string Inicial = "Inicial";
            public static string Informado = "Informado";
            public static string Saldo = "Saldo";
            public static string Quebra = "Quebra";
            public static string CodDocumento = "CodDocumento";
            public static string CodpagamentoCredito = "CodpagamentoCredito";
            public static string CodpagamentoDebito = "CodpagamentoDebito";
            public static string CodNotaDebito = "CodNotaDebito";
            public static string CodMatriculaEscolar = "CodMatriculaEscolar";
            public static string CodRequisitosCursoClasse ="CodRequisitosCursoClasse";
            public static string CodNotaCredito = "CodNotaCredito";
            public static string CodMotivo = "CodMotivo";
            public static string Observacao = "Observacao";
            public static string Urgente = "Urgente";
            public static string TaxaUrgente = "TaxaUrgente";
            public static string SuperTaxaUrgente = "SuperTaxaUrgente";
            public static string Caixa = "Caixa";
            public static string Pontuario = "Pontuario";
            public static string CodContaPrincipal = "CodContaPrincipal";
            public static string CodPlanoConta = "CodPlanoConta";
            public static string TemCartao = "TemCartao";
            public static string CodFilial = "CodFilial";
            public static string ContraValor = "ContraValor";
            public static string ContraMoeda = "ContraMoeda";
            public static string Secundaria = "Secundaria";
            public static string Nota = "Nota";
            public static string ImagemArtigos = "ImagemArtigos";
            public static string RegistoComercial = "RegistoComercial";
            public static string RegimeTributacao = "RegimeTributacao";
            public static string Nif = "Nif";
            public static string RazaoSocial = "RazaoSocial";
            public static string Indicativo = "Indicativo";
            public static string IdContacto = "IdContacto";
            public static string IdEndereco = "IdEndereco";
            public static string IdRegimeTributacao = "IdRegimeTributacao";
            public static string NomeComercial = "NomeComercial";
            public static string Seguradora = "Seguradora";
            public static string Prazo = "Prazo";
            public static string DiaMulta ="DiaMulta";
            public static string Identificador = "Identificador";
            /// <summary>
            /// RegimeIva holds "Regime", the same text as the Regime field further down, so the two
            /// names give one string.
            /// </summary>
            public static string RegimeIva = "Regime";
            public static string Logotipo = "Logotipo";
            public static string Telefone = "Telefone";
            public static string Email = "Email";
            public static string Site = "Site";
            public static string CodEspecialidade = "CodEspecialidade";
            public static string CodTitulo = "CodTitulo";
            public static string Provincia = "Provincia";
            public static string Cidade = "Cidade";
            public static string Rua = "Rua";
            public static string CodigoPostal = "CodigoPostal";
            public static string Casa = "Casa";
            public static string Edificio = "Edificio";
            public static string Foto = "Foto";
            public static string CodIsencaoIva = "CodIsencaoIva";
            public static string NotificarCusto = "NotificarCusto";
            public static string Endereco = "Endereco";
            public static string Custo = "Custo";
            public static string ContaCredito = "ContaCredito";
            public static string ContaDebito = "ContaDebito";
            public static string versao = "versao";
            public static string Idversao = "Idversao";
            public static string Precovenda = "Precovenda";
            public static string CodDestino = "CodDestino";
            public static string Preco = "Preco";
            public static string Barra = "Barra";
            public static string Lucro = "Lucro";
            public static string CodArmazem = "CodArmazem";
            public static string CodUnidade = "CodUnidade";
            public static string CodProduto = "CodProduto";
            public static string CodQtd = "CodQtd";
            public static string CodMesa = "CodMesa";
            public static string CodPartilha = "CodPartilha";
            public static string CodQuestionario = "CodQuestionario";
            public static string CodProdutoComposto = "CodProdutoComposto";
            public static string Taxa = "Taxa";
            public static string PrecoCompra = "PrecoCompra";
            /// <summary>
            /// Datainicio and Datatermino differ from DataInicio and DataTermino, declared later,
            /// only in letter case. Ordinal comparison treats them as four different texts.
            /// </summary>
            public static string Datainicio = "Datainicio";
            public static string Datatermino = "Datatermino";
            public static string TaxaCambio = "TaxaCambio";
            public static string PrecoVenda = "PrecoVenda";
            public static string PrecoVendaentrada = "PrecoVendaentrada";
            public static string MargemLucroPercentual = "MargemLucroPercentual";
            public static string MetroQuadrado = "MetroQuadrado";
            public static string MargemLucroAkz = "MargemLucroAkz";
            public static string ValorIva = "ValorIva";
            public static string PecoVariado = "PecoVariado";
            public static string QtdDecimal = "QtdDecimal";
            public static string MedidaMetroQuadrado = "MedidaMetroQuadrado";
            public static string Expira = "Expira";
            public static string Retalho = "Retalho";
            public static string CodImposto = "CodImposto";
            public static string CodTaxa = "CodTaxa";
            public static string Servico = "Servico";
            public static string DataHoraPedido = "DataHoraPedido";
            public static string DataHoraTermino = "DataHoraTermino";
            public static string Isento = "Isento";
            public static string ServicoTecnico = "ServicoTecnico";
            public static string ServicoVariavel = "ServicoVariavel";
            public static string CodFamilia = "CodFamilia";
            public static string Qtdade = "Qtdade";
            public static string QtdeActual = "QtdeActual";
            public static string Info = "Info";
            public static string SaidaMaxima = "SaidaMaxima";
            public static string Alertar = "Alertar";
            public static string NaoVender = "NaoVender";
            public static string Motivo = "Motivo";
            public static string CodigoIsencao = "CodigoIsencao"; 
            public static string Tipopos = "Tipopos"; 
            public static string CheckinM = "CheckinM"; 
            public static string  CheckOutM = "CheckOutM"; 
            public static string Tipo = "Tipo";
            public static string Retificacao = "Retificacao";
            public static string TipoMain = "TipoMain";
            public static string Padrao = "Padrao";
            public static string CodStock = "CodStock";
            public static string Actual = "Actual";
            public static string CodEntrada = "CodEntrada";
            public static string Desconto = "Desconto";
            public static string ValorDesconto = "ValorDesconto";
            public static string Retencao = "Retencao";
            public static string Taxaselo = "Taxaselo";
            public static string PrecoBase = "PrecoBase";
            public static string PrecoOriginal = "PrecoOriginal";
            public static string CodProdutoUnidade = "CodProdutoUnidade";
            public static string QtdadeUnidade = "QtdadeUnidade";
            public static string CodBanco = "CodBanco";
            public static string CodConta = "CodConta";
            public static string CodFormaPagamento = "CodFormaPagamento";
            public static string Iban = "Iban";
            public static string Movimenta = "Movimenta";
            public static string Valor = "Valor";
            public static string ValorPago = "ValorPago";
            public static string CodEntidadeCartao = "CodEntidadeCartao";
            public static string CodFormaConta = "CodFormaConta";
            public static string CapitalSocial = "CapitalSocial";
            public static string QtdadeNotaCredito = "QtdadeNotaCredito";
            public static string Retificado = "Retificado";
            public static string Facturado = "Facturado";
            public static string Pendente = "Pendente";
            public static string Regime = "Regime";
            public static string MotivoIsencao = "MotivoIsencao";
            public static string Isencao = "Isencao";
            public static string Recebido = "Recebido";
            public static string Entregue = "Entregue";
            public static string Troco = "Troco";
            public static string CodFactura = "CodFactura";
            public static string Retido = "Retido";
            public static string Recuperado = "Recuperado";
            public static string NotaCredito = "NotaCredito";
            public static string Imposto = "Imposto";
            public static string CodModulo = "CodModulo";



            /// <summary>
            /// TrunfoA to TrunfoH are eight values, each equal to its field name and differing only
            /// in the last letter.
            /// </summary>
            public static string TrunfoA = "TrunfoA";
            public static string TrunfoB = "TrunfoB";
            public static string TrunfoC = "TrunfoC";
            public static string TrunfoD = "TrunfoD";
            public static string TrunfoE = "TrunfoE";
            public static string TrunfoF = "TrunfoF";
            public static string TrunfoG = "TrunfoG";
            public static string TrunfoH = "TrunfoH";
            public static string Rendimento = "Rendimento";
            public static string Limite = "Limite";
            public static string Parcela = "Parcela";
            public static string Excesso = "Excesso";
            public static string SalarioBase = "SalarioBase";
            /// <summary>
            /// PeriodoExperiencia holds "Experiencia", not its own name. Text built from the field
            /// name would therefore not match the value.
            /// </summary>
            public static string PeriodoExperiencia = "Experiencia";
            public static string CaducidadeEmpresa = "CaducidadeEmpresa";
            public static string CaducidadeFuncionario = "CaducidadeFuncionario";
            public static string Duracao = "Duracao";
            public static string CodTipoContrato = "CodTipoContrato";
            public static string CodTermo = "CodTermo";
            public static string CodEstadoCivil = "CodEstadoCivil";
            public static string CodSexo = "CodSexo";
            public static string Telefone2 = "Telefone2";
            public static string CodPais = "CodPais";
            public static string CodCaixa = "CodCaixa";
            public static string CodContrato = "CodContrato";
            public static string CodFuncionario = "CodFuncionario";
            public static string FucionarioId = "FucionarioId";
            public static string DataAdmissao = "DataAdmissao";

            public static string DataInicio = "DataInicio";
            public static string DataTermino = "DataTermino";
            public static string Indeterminado = "Indeterminado";
            public static string DataPrevista = "DataPrevista";
            public static string CodCargo = "CodCargo";
            public static string DataExpiracao = "DataExpiracao";

            public static string Pergunta1 = "Pergunta1";
            public static string Pergunta2 = "Pergunta2";
            public static string Pergunta3 = "Pergunta3";
            public static string Resposta1 = "Resposta1";
            public static string Resposta2 = "Resposta2";
            public static string Resposta3 = "Resposta3";

            public static string Inventario = "Inventario";
            public static string Diferenca = "Diferenca";
            public static string RetencaoInformativa = "RetencaoInformativa";
            public static string ValorRetencao = "ValorRetencao";
            public static string TaxaRetencao = "TaxaRetencao";
            public static string Retencaoinfo = "Retencaoinfo";
            public static string CodTipoPromocao = "CodTipoPromocao";

            public static string CodPromocao = "CodPromocao";
            public static string Lote = "Lote";
            public static string Serie = "Serie";
            public static string Potencia = "Potencia";
            public static string Ficha = "Ficha";
            public static string Dimensao = "Dimensao";
            public static string Orcamento = "Orcamento";
            public static string Balanca = "Balanca";
            public static string Parente = "Parente";
            public static string CodAcesso="CodAcesso";

            public static string CodFuncionarioContrato = "CodFuncionarioContrato";
            /// <summary>
            /// CodSubSidio holds "CodSubsidio", with a lower-case s in the middle, so the value and
            /// the field name differ in case.
            /// </summary>
            public static string CodSubSidio = "CodSubsidio";
            public static string Percentual = "Percentual";
            public static string Percentagem = "Percentagem";
            public static string DayOfWeak  ="DayOfWeak";
            public static string HoraSemanal  ="HoraSemanal";
            public static string Controlar = "Controlar";
            public static string RegimeTurno = "RegimeTurno";
            public static string DiaTrabalho = "DiaTrabalho";
            public static string DiaRepouso = "DiaRepouso";
            public static string Entrada = "Entrada";
            public static string Saida = "Saida";
            public static string Intervalo = "Intervalo";
            public static string CodTurnoTrabalho = "CodTurnoTrabalho";
            public static string CodDiaSemana = "CodDiaSemana";
            public static string CodTurnoDiaSemana = "CodTurnoDiaSemana";
            public static string Mes = "Mes";
            public static string Dia = "Dia";
            public static string Bloqueado = "Bloqueado";
            public static string Fechado = "Fechado";

            public static string CodFolha = "CodFolha";
            public static string TaxaSelo = "TaxaSelo";
            
            public static string StockMin = "StockMin";
            public static string StockMax = "StockMax";
            public static string StockLimitado = "StockLimitado";
            public static string CodStockSaida = "CodStockSaida";
            public static string CodStockEntrada = "CodStockEntrada";
            /// <summary>
            /// StockQtdade holds "StockQtadade", which has an extra a. Text compared with it must
            /// match that value exactly.
            /// </summary>
            public static string StockQtdade = "StockQtadade";
            public static string DiaLote = "DiaLote";
            public static string Expirado = "Expirado";
            public static string PorExpirar = "PorExpirar";
            public static string CodMoeda = "CodMoeda";
            public static string Cambio = "Cambio";
            public static string Moeda = "Moeda";
            public static string MoedaPlural = "MoedaPlural";
            public static string Simbolo = "Simbolo";
            public static string UnidadeFracionaria = "UnidadeFracionaria";
            /// <summary>
            /// The initializer continues on the next line. The value is one string,
            /// "UnidadeFracionariaPlural", with no line break in it.
            /// </summary>
            public static string UnidadeFracionariaPlural =
            "UnidadeFracionariaPlural";
            public static string Reserva = "Reserva";
            public static string Partilha = "Partilha"; 
            public static string CodReferencia = "CodReferencia"; 
            public static string Referencia = "Referencia"; 
            public static string CodObra = "CodObra"; 
            public static string CodAcessorio = "CodAcessorio"; 
            public static string Lugares = "Lugares";
            public static string Documento = "Documento";
            public static string Mesa = "Mesa";
            public static string CodLocal = "CodLocal";
            public static string CodCertificacao = "CodCertificacao"; 
            public static string Secreto = "Secreto";
            public static string HoraExtra = "HoraExtra"; 
            public static string Numerario = "Numerario";
            public static string ImprimirPadrao = "ImprimirPadrao";
            public static string Pedido = "Pedido";
            public static string HoraPonto = "HoraPonto";
            public static string CodTipoCurso = "CodTipoCurso";
            public static string CodCurso = "CodCurso";
            public static string CodClasse = "CodClasse";
            public static string CodClausula = "CodClausula";
            public static string CodProfessor = "CodProfessor";
            public static string CodDisciplina = "CodDisciplina";
            public static string CodDispositivo = "CodDispositivo";
            public static string CodCursoClasse = "CodCursoClasse";
            public static string CodAnoLectivo = "CodAnoLectivo";
            public static string ValorMatricula = "ValorMatricula";
            public static string ValorConfirmacao = "ValorConfirmacao";
            public static string ValorMensalidade = "ValorMensalidade";
            public static string CodTipoQuarto = "CodTipoQuarto";
            public static string CodQuarto = "CodQuarto";
            public static string CodTarifa = "CodTarifa"; 
            public static string Quarto = "Quarto";
            public static string Area = "Area";
            public static string Tarifa = "Tarifa";
            public static string FecharCaixa = "FecharCaixa";
            public static string Automatico = "Automatico";
            public static string Caminho = "Caminho";
            public static string CodTipoFuncionario = "CodTipoFuncionario";
            public static string CodGrauAcademico = "CodGrauAcademico";
            public static string CodInstituicaoAcademica = "CodInstituicaoAcademica";
            public static string CodInscricao = "CodInscricao";
            public static string CodMatricula = "CodMatricula";
            public static string CodCritAvalProvas = "CodCritAvalProvas";
            public static string CodAluno = "CodAluno";
            public static string NomeDoPai = "NomeDoPai";
            public static string NomeDaMae = "NomeDaMae";
            public static string CodPai = "CodPai";
            public static string CodMae = "CodMae";
            public static string DataTerminoGrauAcademico = "DataTerminoGrauAcademico";
            public static string Indicador = "Indicador";
            public static string Hostname = "Hostname";
            public static string Porta = "Porta";
            /// <summary>
            /// Usessl holds "UseSSl", ending in a lower-case l. An ordinal comparison with "UseSSL"
            /// does not match it.
            /// </summary>
            public static string Usessl = "UseSSl";
            public static string Conta = "Conta";
            public static string SegurancaSocial = "SegurancaSocial";
            public static string Tecnico = "Tecnico";
            public static string Irt = "Irt";
          
            public static string Presenca = "Presenca";
            public static string TotalDesconto = "TotalDesconto";
            public static string HoraTrabalhada = "HoraTrabalhada";
            public static string HoraValida = "HoraValida";
            public static string TotalHora = "TotalHora";
            public static string HoraNTrabalhada = "HoraNTrabalhada";
            public static string ValorHora = "ValorHora";
            public static string TotalHorasTrabalhada = "TotalHorasTrabalhada";
            public static string Abono = "Abono";
            public static string DesParticular = "DesParticular";
            public static string Iliquido = "Iliquido";
            public static string Liquido = "Liquido";
            public static string Pago = "Pago";
            public static string Falta = "Falta";
            public static string Remuneracoes = "Remuneracoes";
            public static string SegurancaSocialEmpresa = "SegurancaSocialEmpresa";
            public static string SegundaSabado = "SegundaSabado";
            public static string CodProvincia = "CodProvincia";
            public static string CodMunicipio = "CodMunicipio";
            public static string Outros = "Outros";
            public static string SubAlimentacao = "SubAlimentacao";
            public static string SubTransporte = "SubTransporte";
            public static string Reembolso_Despesas = "Reembolso_Despesas";
            public static string AbonoFamilia = "AbonoFamilia";
            public static string Calculo_Manual = "Calculo_Manual";
            /// <summary>
            /// From here on, several names contain accented letters in both the field name and the
            /// value, such as Excesso_Subsídios_Nao_Sujeitos and Base_Tributável_SegurancaSocial.
            /// Referring to these fields requires typing those characters, and any consumer of the
            /// text must keep them intact.
            /// </summary>
            public static string Excesso_Subsídios_Nao_Sujeitos = "Excesso_Subsídios_Nao_Sujeitos";
            public static string Abono_Falhas = "Abono_Falhas";
            public static string Subsidio_Renda_Casa = "Subsidio_Renda_Casa";
            public static string Compensacao_Rescisao = "Compensacao_Rescisao";
            public static string Ferias = "Ferias";
            public static string Subsidio_Atavio = "Subsidio_Atavio";
            public static string Subsidio_Representacao = "Subsidio_Representacao";
            public static string Premios = "Premios";
            public static string Subsidio_Natal = "Subsidio_Natal";
            public static string Outros_Subsídios_Sujeitos= "Outros_Subsídios_Sujeitos";
            public static string Calculo_Manual_Base_TribSegSocial="Calculo_Manual_Base_TribSegSocial";
           public static string Base_Tributável_SegurancaSocial="Base_Tributável_SegurancaSocial";
           public static string Nao_Sujeito_Seguranca_Social="Nao_Sujeito_Seguranca_Social";
           public static string Contribuicao_Seguranca_Social="Contribuicao_Seguranca_Social";
           /// <summary>
           /// Base_Tributavel_IRT has no accent, unlike Base_Tributável_SegurancaSocial just above.
           /// Text built by swapping one suffix for the other will not match.
           /// </summary>
           public static string Base_Tributavel_IRT= "Base_Tributavel_IRT";
           public static string Isento_IRT="Isento_IRT";
           public static string IRT_Apurado="IRT_Apurado";
            public static string CodMarca="CodMarca";
            public static string Matricula="Matricula";
            public static string KmHoras="KmHoras";
            public static string CapacidadeToneladas="CapacidadeToneladas";
            public static string AnoFabrico="AnoFabrico";
            public static string Modelo="Modelo";
            public static string Marca="Marca";
            public static string Chassi="Chassi";
          public static string CodModelo="CodModelo";
            public static string CodViatura="CodViatura";
            public static string Viatura="Viatura";
            public static string Sincronizar="Sincronizar";
            public static string CodEntidadeSeguradora = "CodEntidadeSeguradora";
            public static string TaxaFormacao = "TaxaFormacao";
            public static string Revendedor="Revendedor";
            public static string CodFornecedor="CodFornecedor";
            public static string CodAgendaHorario="CodAgendaHorario";
            public static string TipoResposta="TipoResposta";
            public static string Resposta="Resposta";
            public static string CodDoutor="CodDoutor";
            public static string CodTecnico="CodTecnico";
            public static string CodMedico="CodMedico";
            public static string CodProcedimento="CodProcedimento";
            public static string CodMedicoProduto="CodMedicoProduto";
            public static string CodGrau="CodGrau";
            public static string DiaDireito = "DiaDireito";
            public static string Assiduidade = "Assiduidade";
            public static string Antiguidade = "Antiguidade";
            public static string Idade = "Idade";
            public static string DiasAntecipados = "DiasAntecipados";
            public static string TotalDias = "TotalDias";
            public static string Gozados = "Gozados";
            public static string PorGozar = "PorGozar";
            public static string PorMarcar = "PorMarcar";
            public static string Dias = "Dias";
            public static string UltimoDia = "UltimoDia";
            public static string Interno = "Interno";
            public static string Kit = "Kit";
            /// <summary>
            /// tipo holds "Tipo", the same text as the Tipo field declared earlier, so both names
            /// give one string.
            /// </summary>
            public static string tipo = "Tipo";
            public static string DataProcessamento = "DataProcessamento";
            public static string CodTermiTrabalho = "CodTermiTrabalho";
            public static string NameOfMonth= "NameOfMonth";
            public static string CodMes= "CodMes";
            public static string Cozinha = "Cozinha";
            public static string Analise = "Analise";

            public static string DataReembolso = "DataReembolso";
            public static string CodFormaReembolso = "CodFormaReembolso";
            public static string CodSituacao = "CodSituacao";
            public static string Juros = "Juros";

            /// <summary>
            /// Checkout holds "Checkout", with a lower-case o. It is unequal to the earlier
            /// CheckOut ("CheckOut") and to Reserva.Checkout ("CHECKOUT") under ordinal comparison.
            /// </summary>
            public static string Checkout = "Checkout";





        }
        /// <summary>
        /// Four payment-form labels in upper case. CONTA_CLIENTE holds "CONTA CLIENTE", with a
        /// space where the name has an underscore. TipoDocumentos.Transferencia holds the same
        /// "TRANSFERENCIA" as TRANSFERENCIA here, so a bare value does not show which of the two
        /// sets it came from.
        /// </summary>
        public class FormaPagemento
        {
            /// <summary>
            /// NUMERARIO is upper case, while Campo.Numerario holds "Numerario". The two texts are
            /// unequal unless compared while ignoring case.
            /// </summary>
            public static string NUMERARIO = "NUMERARIO";
            public static string MULTICAIXA = "MULTICAIXA";
            public static string TRANSFERENCIA = "TRANSFERENCIA";
            public static string CONTA_CLIENTE = "CONTA CLIENTE";
        }
    }
}
