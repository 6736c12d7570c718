/*
 * Maps rows of the warehouse table to instances and back, and answers counting and listing queries
 * about warehouses. Get fills an instance from the row whose code matches. Inserir and Actualizar
 * send to Conexao only the columns GetCampos picks, paired by position with the values GetValores
 * picks under the same conditions. The static queries build SQL text, run it through Conexao or
 * Motor and read the DataTable that comes back, mostly scoped to the current company held by
 * Motor. TornarPadrao decides whether a new warehouse becomes the company default,
 * GetArmazemPadrao finds that default, and MostrarArmazemEmpresaExcetoPrincipal leaves it out.
 */
using ObteTo.Business;
using static ObteTo.Business.Motor;
using System;
using System.Collections.Generic;
using EvsaLin;
using ObteTo.Utilidades;

namespace EvsaLin
{
    public class ArmazemRentatix
    {
        /// <summary>
        /// Table name taken from shared constants; every read, write and criterion string in this
        /// class goes through it.
        /// </summary>
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Armazem;
        /// <summary>
        /// Column names from shared constants, so Get, GetCampos and the criterion strings all name
        /// the same columns.
        /// </summary>
        public class Campos
        {
            public Campos() { }
            public static string Codigo = ObteTo.Definicoes.Constante.Campo.Codigo;
            public static string Descricao = ObteTo.Definicoes.Constante.Campo.Descricao;
            public static string CodEmpresa = ObteTo.Definicoes.Constante.Campo.CodEmpresa;
            public static string Localizacao = ObteTo.Definicoes.Constante.Campo.Localizacao;
            public static string Padrao = ObteTo.Definicoes.Constante.Campo.Padrao;
           
        }

        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Localizacao { get; set; }
        /// <summary>
        /// Starts as a fresh instance so Get and GetCampos can read and set its Codigo without a
        /// null check; only that Codigo is ever filled here.
        /// </summary>
        public EvsaLin.EmpresasRentatix Empresa = new EmpresasRentatix();

        public ArmazemRentatix() { }
        /// <summary>
        /// GetArmazemPadrao treats 1 as the company default, and TornarPadrao only ever yields 0 or
        /// 1.
        /// </summary>
        public int Padrao { get; set; }

        /// <summary>
        /// Only the code is set here; call Get afterwards to load the other columns.
        /// </summary>
        public ArmazemRentatix(object Codigo)
        {
            this.Codigo = Codigo.GetNumero();
        }

        /// <summary>
        /// Counts stock outputs on documents in state 'FECHADO' whose document type has financeiro
        /// 'CREDITO'. A code of 0 or less counts across every warehouse. Any exception yields 0.
        /// </summary>
        public static int GetNumeroTotalVenda(int CodArmazem)
        {
            int nTotal = 0;

            try
            {
                string comando = @"select count(*) from stocksaida 
                        join stocksaidaentrada on stocksaidaentrada.CodStockSaida = stocksaida.Codigo
                                join stockentrada on stockentrada.codigo=stocksaidaentrada.CodStockEntrada  join stock on stock.codigo = stockentrada.codstock";
                comando += " join documentos on documentos.codigo = stocksaida.coddocumento join tipodocumento on tipodocumento.codigo=documentos.codtipodocumento";
                comando += " where documentos.estado like 'FECHADO' AND tipodocumento.financeiro like 'CREDITO'";

                // The warehouse filter is appended only for a positive code, which is why 0 means
                // all warehouses.
                if (CodArmazem > 0)
                {
                    comando += " and stock.codarmazem=" + CodArmazem.ToString();
                }

                // Grouping by CodStockSaida yields one row per stock output, so the number of
                // rows returned below is the number of outputs.
                comando += " group by stocksaidaentrada.CodStockSaida ";
                object objTabela = Conexao.Select(comando);
                System.Data.DataTable tabela = (System.Data.DataTable)objTabela;
                // Each row's own count(*) is the number of entry links for one output, but only
                // the row count is used: outputs A with two linked entries and B with one give two
                // rows with counts 2 and 1, so the result is 2.
                nTotal = tabela.Rows.Count;
            }
            catch (Exception) { }

            return nTotal;
        }

        /// <summary>
        /// Reads the single count cell from the first row. Only stock rows with status 1 are
        /// counted, and 0 comes back on an empty result or any exception.
        /// </summary>
        public static int NumeroProdutos(int codArmazem)
        {
            int Total = 0;

            try
            {
                string comando = "select count(*) as Total from stock where codarmazem=" + codArmazem + " and status=1";
                object objTabela = Conexao.Select(comando);
                System.Data.DataTable tabela = (System.Data.DataTable)objTabela;
                if (tabela.Rows.Count > 0)
                {
                    Total = tabela.Rows[0][0].GetNumero();
                }
            }
            catch (Exception) { }


            return Total;
        }

        /// <summary>
        /// Counts the active links (status 1) between users and this warehouse, read from the first
        /// cell in the same way as NumeroProdutos.
        /// </summary>
        public static int NumeroAcesso(int codArmazem)
        {
            int Total = 0;

            try
            {
                string comando = "select count(*) from usuarioarmazem where codarmazem=" + codArmazem + " and status=1";
                object objTabela = Conexao.Select(comando);
                System.Data.DataTable tabela = (System.Data.DataTable)objTabela;
                if (tabela.Rows.Count > 0)
                {
                    Total = tabela.Rows[0][0].GetNumero();
                }
            }
            catch (Exception) { }


            return Total;
        }

        /// <summary>
        /// Fills this instance from the matching row and returns it. Code 0, no matching row or any
        /// exception returns a new empty instance with Codigo 0 instead, so callers should use the
        /// returned object rather than assume this one was filled.
        /// </summary>
        public ArmazemRentatix Get()
        {
            try
            {
                if (Codigo == 0)
                    return new ArmazemRentatix();

                System.Data.DataTable Consultar = Motor.BuscarTabela_com_Criterio(Tabela, ObteTo.Definicoes.Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Consultar.Rows.Count > 0)
                {

                    this.Descricao = Consultar.Rows[0][Campos.Descricao].ToString();
                    // Only the nested company's code is set; its other members stay at their
                    // defaults.
                    this.Empresa.Codigo = Consultar.Rows[0][Campos.CodEmpresa].ToString().GetNumero();
                    this.Localizacao = Consultar.Rows[0][Campos.Localizacao].ToString();
                    this.Padrao = Consultar.Rows[0][Campos.Padrao].GetNumero();

                    return this;
                }
                else
                {
                    return new ArmazemRentatix();
                }
            }
            catch (Exception)
            {
                return new ArmazemRentatix();
            }
        }

        /// <summary>
        /// A column is added only when its value counts as set: non-empty text, a positive company
        /// code, and Padrao of zero or more. Example: empty Localizacao, company 5 and Padrao 0
        /// give Descricao, CodEmpresa, Padrao.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(this.Descricao)) Campos.Add(ArmazemRentatix.Campos.Descricao);
                if (this.Empresa.Codigo > 0) Campos.Add(ArmazemRentatix.Campos.CodEmpresa);
                if (!string.IsNullOrEmpty(this.Localizacao)) Campos.Add(ArmazemRentatix.Campos.Localizacao);
                if (this.Padrao >= 0) Campos.Add(ArmazemRentatix.Campos.Padrao);
            }
            catch (Exception)
            {

            }
            return Campos;
        }

        /// <summary>
        /// Must keep the same conditions and order as GetCampos, because Conexao pairs columns and
        /// values by position; for the example there, the values are the description, 5 and 0.
        /// </summary>
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (!string.IsNullOrEmpty(this.Descricao)) Valores.Add(this.Descricao);
                if (this.Empresa.Codigo > 0) Valores.Add(this.Empresa.Codigo);
                if (!string.IsNullOrEmpty(this.Localizacao)) Valores.Add(this.Localizacao);
                if (this.Padrao >= 0) Valores.Add(this.Padrao);
            }
            catch (Exception)
            {

            }
            return Valores;
        }

        /// <summary>
        /// A positive Codigo turns this into an update. Otherwise Padrao is replaced by
        /// TornarPadrao's result whatever the caller set: the company's first warehouse gets 1 and
        /// later ones get 0. Returns false on any exception.
        /// </summary>
        public bool Inserir()
        {
            bool Operacao = false;
            if (this.Codigo > 0)
                return Actualizar();

            // Must run before GetCampos and GetValores, and since the result is always 0 or 1,
            // Padrao is always among the inserted columns.
            this.Padrao = TornarPadrao();

            try
            {
                Operacao = Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception)
            {
                return false;
            }
            return Operacao;
        }

        /// <summary>
        /// Updates the row with this Codigo. Empty texts and a company code of 0 are left out of
        /// the column list, while Padrao is sent whenever it is zero or more. Returns false on any
        /// exception.
        /// </summary>
        public bool Actualizar()
        {
            bool Operacao = false;

            try
            {
                Operacao = Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception)
            {
                return false;
            }

            return Operacao;
        }

        /// <summary>
        /// Profile code 1 gets every column of all warehouses of the current company. Any other
        /// profile gets only Codigo, Descricao and Localizacao of the company's warehouses linked
        /// to the current user by an active usuarioarmazem row. Exceptions are rethrown, unlike in
        /// the counting methods.
        /// </summary>
        public static System.Data.DataTable MostrarArmazemEmpresa()
        {
            System.Data.DataTable Consultar = new System.Data.DataTable();
            try
            {
                if (Motor.UtizadorCodPerfil.GetNumero() == 1)
                {
                    Consultar = Motor.BuscarTabela_com_Criterio(Tabela, ObteTo.Definicoes.Constante.Campo.CodEmpresa + "=" + Motor.Empresa.Codigo.ToString());
                }
                else
                {
                    string comando = "select armazem.Codigo, armazem.Descricao, armazem.Localizacao from usuarioarmazem join armazem on armazem.codigo=usuarioarmazem.codarmazem where codusuario=" + Motor.UtilizadorCodigo + " and usuarioarmazem.status=1 and " + ObteTo.Definicoes.Constante.Campo.CodEmpresa + "=" + Motor.Empresa.Codigo;
                    object obj = Conexao.Select(comando);
                    Consultar = (System.Data.DataTable)obj;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return Consultar;
        }

        /// <summary>
        /// With no default warehouse GetArmazemPadrao returns 0, so the criterion becomes
        /// Codigo&lt;&gt;0 and every warehouse of the company is listed.
        /// </summary>
        public static System.Data.DataTable MostrarArmazemEmpresaExcetoPrincipal()
        {
            System.Data.DataTable Consultar = new System.Data.DataTable();
            try
            {
                Consultar = Motor.BuscarTabela_com_Criterio(Tabela, Campos.CodEmpresa + "=" + Motor.Empresa.Codigo.ToString() + " and " + Campos.Codigo + "<>" + GetArmazemPadrao().ToString());
            }
            catch (Exception)
            {
                throw;
            }

            return Consultar;
        }

        /// <summary>
        /// Returns 1 only when the current company has no warehouse rows yet; any existing row, or
        /// an exception, gives 0.
        /// </summary>
        public static int TornarPadrao()
        {
            int Valor = 0;
            try
            {
                System.Data.DataTable Consultar = Motor.BuscarTabela_com_Criterio(Tabela, ObteTo.Definicoes.Constante.Campo.CodEmpresa + "=" + Motor.Empresa.Codigo.ToString());
                if (Consultar.Rows.Count == 0)
                {
                    Valor = 1;
                }
            }
            catch (Exception) { }

            return Valor;
        }

        /// <summary>
        /// Takes the first column of the first row whose Padrao is 1 as the code. Returns 0 when
        /// the company has none or on any exception.
        /// </summary>
        public static int GetArmazemPadrao()
        {
            int CodArmazem = 0;

            try
            {
                string criterio = Campos.CodEmpresa + "=" + Motor.Empresa.Codigo.ToString() + " and " + Campos.Padrao + " = 1";
                System.Data.DataTable Consultar = Motor.BuscarTabela_com_Criterio(Tabela, criterio);
                if (Consultar.Rows.Count > 0)
                {
                    CodArmazem = Consultar.Rows[0][0].GetNumero();
                    
                }                

            }
            catch (Exception) { }

            return CodArmazem;
        } 
    }
}
