using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;

namespace EvsaLin.Financeiro
{
    /// <summary>
    /// Esta classe relaciona os parametros acerca da moeda
    /// </summary>
    public class MoedaRentatix
    {
        //tabela de armazenamento
        public static string Tabela = Constante.Tabela.Moeda;

        /// <summary>
        /// campos onde será armazenado
        /// </summary>
        public class Campos
        {
            /// <summary>
            /// o campo onde será armazenado o codigo
            /// </summary>
            public static string Codigo = Constante.Campo.Codigo;

            /// <summary>
            /// o campo onde estar  a ser armazenado a localizacao
            /// </summary>
            public static string Localizacao = Constante.Campo.Localizacao;

            /// <summary>
            /// o campo do nome da  moeda em singular
            /// </summary>
            public static string Moeda = Constante.Campo.Moeda;

            /// <summary>
            /// o campo do nome da  moeda em plural
            /// </summary>
            public static string MoedaPlural = Constante.Campo.MoedaPlural;

            /// <summary>
            /// o campo onde estar  a ser armazenado o simoblo
            /// </summary>
            public static string Simbolo = Constante.Campo.Simbolo;

            /// <summary>
            /// o campo onde estar a ser armazenado o campo unidade fracionaria em singular
            /// </summary>
            public static string UnidadeFracionaria = Constante.Campo.UnidadeFracionaria;

            /// <summary>
            /// o campo numero unidade fracionaria no plural
            /// </summary>
            public static string UnidadeFracionariaPlural = Constante.Campo.UnidadeFracionariaPlural;

            /// <summary>
            /// o campo onde estar  a ser armazenado a sigla
            /// </summary>
            public static string Sigla = Constante.Campo.Sigla;

            /// <summary>
            /// o campo onde estar  a ser armazenado a padrão
            /// </summary>
            public static string Padrao = Constante.Campo.Padrao;
        }

        /// <summary>
        /// Propriedade pública para codigo da moeda
        /// </summary>
        public int Codigo { get; set; }

        /// <summary>
        /// Propriedade pública para a localizacao
        /// </summary>
        public string Localizacao { get; set; }

        /// <summary>
        ///  Propriedade pública para o nome da moeda
        /// </summary>
        public string Moeda { get; set; }

        /// <summary>
        /// Propriedade pública para o nome da moeda no plural
        /// </summary>
        public string MoedaPlural { get; set; }

        /// <summary>
        ///  Propriedade pública para o simoblo da moeda
        /// </summary>
        public string Simbolo { get; set; }

        /// <summary>
        /// Propriedade pública para a Unidade Fracional da moeda
        /// </summary>
        public string UnidadeFracionaria { get; set; }

        /// <summary>
        /// Propriedade pública para a Unidade Fracional da moeda no plural
        /// </summary>
        public string UnidadeFracionariaPlural { get; set; }

        /// <summary>
        /// Propriedade pública para a sigla da moeda
        /// </summary>
        public string Sigla { get; set; }

        /// <summary>
        /// Propriedade pública para a padrão
        /// </summary>
        public string Padrao { get; set; }

        /// <summary>
        /// construtor por omissão
        /// </summary>
        public MoedaRentatix()
        {
        }

        /// <summary>
        /// construtor por omissão atravez do codigo adquire os dados existentes, caso haja registro
        /// </summary>
        /// <param name="Codigo">o codigo do registro a ser buscado, caso exista</param>
        public MoedaRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// Obter todos os dados existente atravéz do codigo
        /// </summary>
        public MoedaRentatix Get()
        {
            try
            {
                //em  caso de o codigo do ser zero nao avançar
                if (Codigo == 0)
                    return new MoedaRentatix();

                // Like the exchange rate, a missing row or any error returns a new empty object,
                // so the result must be used in place of this.
                DataTable RS = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());

                ///verificar se houve alguma linha afectada
                if (RS.Rows.Count > 0)
                {
                    //buscar os valores
                    Localizacao = RS.Rows[0][Campos.Localizacao].ToString();
                    Moeda = RS.Rows[0][Campos.Moeda].ToString();
                    MoedaPlural = RS.Rows[0][Campos.MoedaPlural].ToString();
                    Simbolo = RS.Rows[0][Campos.Simbolo].ToString();
                    UnidadeFracionaria = RS.Rows[0][Campos.UnidadeFracionaria].ToString();
                    UnidadeFracionariaPlural = RS.Rows[0][Campos.UnidadeFracionariaPlural].ToString();
                    Sigla = RS.Rows[0][Campos.Sigla].ToString();
                    Padrao = RS.Rows[0][Campos.Padrao].ToString();
                }
                else
                    return new MoedaRentatix();

                return this;
            }
            catch (Exception) { return new MoedaRentatix(); }
        }

        /// <summary>
        /// Obter todos os dados existente atravéz do nome da moeda
        /// </summary>
        public MoedaRentatix GetPorMoeda(string moeda)
        {
            try
            {
                ///definir a moeda
                Moeda = moeda;

                // Quotes are doubled and backslashes escaped before the name is embedded in the
                // criterion; a null name is searched as an empty one.
                DataTable RS = Motor.BuscarTabela_com_Criterio(Tabela, Campos.Moeda + " ='" + (Moeda ?? "").Replace("\\", "\\\\").Replace("'", "''") + "'");

                ///verificar se houve alguma linha afectada
                if (RS.Rows.Count > 0)
                {
                    //buscar os valores
                    Localizacao = RS.Rows[0][Campos.Localizacao].ToString();
                    // The code is taken from the row here because the lookup is by name, whereas
                    // Get starts from a known code.
                    Codigo = Conversor.GetNumero(RS.Rows[0][Campos.Codigo]);
                    MoedaPlural = RS.Rows[0][Campos.MoedaPlural].ToString();
                    Simbolo = RS.Rows[0][Campos.Simbolo].ToString();
                    UnidadeFracionaria = RS.Rows[0][Campos.UnidadeFracionaria].ToString();
                    UnidadeFracionariaPlural = RS.Rows[0][Campos.UnidadeFracionariaPlural].ToString();
                    Sigla = RS.Rows[0][Campos.Sigla].ToString();
                    Padrao = RS.Rows[0][Campos.Padrao].ToString();
                }
                else
                    return new MoedaRentatix();
                return this;
            }
            catch (Exception) { return new MoedaRentatix(); }
        }

        /// <summary>
        /// coleccao de campos
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Lista = new List<string>();
            try
            {
                // Null or empty strings are skipped, so a text field cannot be cleared through
                // Actualizar; it keeps the stored value.
                if (!string.IsNullOrEmpty(Localizacao))
                    Lista.Add(Campos.Localizacao);

                if (!string.IsNullOrEmpty(Moeda))
                    Lista.Add(Campos.Moeda);

                if (!string.IsNullOrEmpty(MoedaPlural))
                    Lista.Add(Campos.MoedaPlural);

                if (!string.IsNullOrEmpty(Simbolo))
                    Lista.Add(Campos.Simbolo);

                if (!string.IsNullOrEmpty(UnidadeFracionaria))
                    Lista.Add(Campos.UnidadeFracionaria);

                if (!string.IsNullOrEmpty(UnidadeFracionariaPlural))
                    Lista.Add(Campos.UnidadeFracionariaPlural);

                if (!string.IsNullOrEmpty(Sigla))
                    Lista.Add(Campos.Sigla);

                if (!string.IsNullOrEmpty(Padrao))
                    Lista.Add(Campos.Padrao);
            }
            catch (Exception) { }
            return Lista;
        }

        /// <summary>
        /// coleccao de valores
        /// </summary>
        private List<object> GetValores()
        {
            List<object> Lista = new List<object>();
            try
            {
                // Conditions and order must match GetCampos exactly, because columns and values
                // are paired by position.
                if (!string.IsNullOrEmpty(Localizacao))
                    Lista.Add(Localizacao);

                if (!string.IsNullOrEmpty(Moeda))
                    Lista.Add(Moeda);

                if (!string.IsNullOrEmpty(MoedaPlural))
                    Lista.Add(MoedaPlural);

                if (!string.IsNullOrEmpty(Simbolo))
                    Lista.Add(Simbolo);

                if (!string.IsNullOrEmpty(UnidadeFracionaria))
                    Lista.Add(UnidadeFracionaria);

                if (!string.IsNullOrEmpty(UnidadeFracionariaPlural))
                    Lista.Add(UnidadeFracionariaPlural);

                if (!string.IsNullOrEmpty(Sigla))
                    Lista.Add(Sigla);

                if (!string.IsNullOrEmpty(Padrao))
                    Lista.Add(Padrao);
            }
            catch (Exception) { }
            return Lista;
        }

        /// <summary>
        /// inserir o código
        /// </summary>
        /// <returns></returns>
        public int Inserir()
        {
            // As in the exchange rate, an existing code makes this an update whose bool result is
            // converted to a number, not the record code.
            if (Codigo > 0)
                return Conversor.GetNumero(Actualizar());
            try
            {
                string Cod = Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores());
                Codigo = Conversor.GetNumero(Cod);
            }
            catch (Exception)
            {
                return 0;
            }
            return Codigo;
        }

        /// <summary>
        /// Actualizar o conteudo
        /// </summary>
        /// <returns></returns>
        public bool Actualizar()
        {
            bool EXITO = false;
            try
            {
                EXITO = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return EXITO;
        }

        /// <summary>
        /// BuscarContaBancaria - busca a conta bancaria da empresa
        /// </summary>
        /// <returns>retornar uma tabela de dados exsitentes na conta bancaria</returns>
        public static DataTable BuscarContaBancaria()
        {
            // Starts as an empty table so a failed query still returns a usable object with no
            // rows.
            DataTable codigos = new DataTable();
            try
            {
                string sql = "select Bancos.Descricao as Banco, contabancaria.Descricao, contabancaria.iban from contabancaria " +
                             "join bancos on bancos.codigo = contabancaria.codbanco";
                // Only the accounts of the company currently held by Motor are listed.
                sql += " where contabancaria.codempresa=" + Motor.Empresa.Codigo;
                object resultado = Motor.Conexao.Select(sql);
                codigos = (DataTable)resultado;
            }
            catch (Exception)
            {

            }
            return codigos;
        }
    }
}
