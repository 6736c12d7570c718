/*
 * Manages restaurant tables and the account rows opened on them in mesa_conta. Instance methods
 * load and save a table row, and Get can also call Get on the related Local, Estado and Empresa
 * objects. AbrirMesa inserts an open account row for a table and document unless
 * VerificarEstadoMesa finds one already open. FecharMesa, AnularMesa and PendenteMesa then set a
 * closing date and a new state on that row by its key. The occupancy queries look for rows whose
 * state matches the id EstadoRentatix.GetIdEstado returns for ABERTO.
 */
using EvsaLin;
using EvsaLin;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using Constante = ObteTo.Definicoes.Constante;

namespace ObteTo.Business.Restaurante
{
    public class MesasRentatix
    {
        public static String Tabela = Constante.Tabela.Mesas;

        public int Codigo { get; set; }
        public String Numero { get; set; }
        public int Lugares { get; set; }
        /// <summary>
        /// Related objects start non-null so Get, GetCampos and GetValores can read and set their
        /// Codigo directly.
        /// </summary>
        public LocalRentatix Local { get; set; } = new LocalRentatix();
        public EstadoRentatix Estado { get; set; } = new EstadoRentatix();
        public EmpresasRentatix Empresa { get; set; } = new EmpresasRentatix();

        public MesasRentatix()
        {
        }

        public MesasRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// Above zero, ciclos makes Get call Get on Estado, Empresa and Local after their codes are
        /// set. Their return values are discarded, which for LocalRentatix still leaves Descricao
        /// filled in place. A zero code, missing row or error returns a new empty MesasRentatix
        /// instead of this.
        /// </summary>
        public MesasRentatix Get(int ciclos)
        {
            try
            {
                if (this.Codigo == 0)
                    return new MesasRentatix();

                DataTable dados = new DataTable();
                dados = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo);

                if (dados.Rows.Count > 0)
                {
                    this.Numero = dados.Rows[0][MesasRentatix.Campos.Numero].ToString();
                    this.Lugares = Conversor.GetNumero(dados.Rows[0][MesasRentatix.Campos.Lugares]);
                    this.Estado.Codigo = Conversor.GetNumero(dados.Rows[0][MesasRentatix.Campos.CodEstado]);
                    this.Local.Codigo = Conversor.GetNumero(dados.Rows[0][MesasRentatix.Campos.CodLocal]);
                    this.Empresa.Codigo = Conversor.GetNumero(dados.Rows[0][MesasRentatix.Campos.CodEmpresa]);

                    if (ciclos > 0)
                    {
                        Estado.Get();
                        Empresa.Get();
                        Local.Get();
                    }
                    return this;
                }

                return new MesasRentatix();
            }
            catch (Exception)
            {
                return new MesasRentatix();
            }
        }

        #region Metodos Privados

        /// <summary>
        /// Each field is sent only when set (non-empty Numero, positive numbers), in the order
        /// Numero, Lugares, CodEmpresa, CodLocal, CodEstado. GetValores must use the same
        /// conditions and order so positions stay paired, and a Lugares of 0 never writes that
        /// column.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> lista = new List<string>();
            try
            {
                if (!String.IsNullOrEmpty(this.Numero))
                    lista.Add(Campos.Numero);
                if (this.Lugares > 0)
                    lista.Add(Campos.Lugares);
                if (this.Empresa.Codigo > 0)
                    lista.Add(Campos.CodEmpresa);
                if (this.Local.Codigo > 0)
                    lista.Add(Campos.CodLocal);
                if (this.Estado.Codigo > 0)
                    lista.Add(Campos.CodEstado);
            }
            catch (Exception)
            {
            }
            return lista;
        }

        private List<object> GetValores()
        {
            List<object> lista = new List<object>();
            try
            {
                if (!String.IsNullOrEmpty(this.Numero))
                    lista.Add(this.Numero);
                if (this.Lugares > 0)
                    lista.Add(this.Lugares);
                if (this.Empresa.Codigo > 0)
                    lista.Add(this.Empresa.Codigo);
                if (this.Local.Codigo > 0)
                    lista.Add(this.Local.Codigo);
                if (this.Estado.Codigo > 0)
                    lista.Add(this.Estado.Codigo);
            }
            catch (Exception)
            {
            }
            return lista;
        }

        #endregion

        #region Metodos Publicos

        /// <summary>
        /// A positive Codigo updates instead, passing Actualizar's bool through
        /// Conversor.GetNumero. A new table with no company gets Motor.Empresa.Codigo before the
        /// lists are built, so CodEmpresa is part of the insert. Returns the new key, or 0 on
        /// error.
        /// </summary>
        public int Inserir()
        {
            if (this.Codigo > 0)
                return Conversor.GetNumero(this.Actualizar());
            try
            {
                if (!(this.Empresa.Codigo > 0))
                    this.Empresa.Codigo = Motor.Empresa.Codigo;

                String codigoInserido = Motor.Conexao.InsertGetCodigo(Tabela, this.GetCampos(), this.GetValores());
                this.Codigo = Conversor.GetNumero(codigoInserido);
            }
            catch (Exception)
            {
                return 0;
            }
            return Codigo;
        }

        public bool Actualizar()
        {
            bool b = false;
            try
            {
                b = Motor.Conexao.Update(Tabela, this.GetCampos(), this.GetValores(), this.Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return b;
        }

        /// <summary>
        /// Lists Numero, Lugares and the local description for the current company's tables whose
        /// Numero contains text. Null or empty text becomes '%%' and matches every table.
        /// Backslashes and quotes are doubled before going into the LIKE literal, so 1'A becomes
        /// 1''A.
        /// </summary>
        public static DataTable BuscarMesas(String text)
        {
            DataTable dataTable = new DataTable();

            try
            {
                String textoSeguro = (text ?? String.Empty).Replace("\\", "\\\\").Replace("'", "''");
                String SELECT = String.Format("SELECT mesas.Numero, mesas.Lugares, local.Descricao as Local FROM rentatix.mesas join  local on local.Codigo = mesas.CodLocal where mesas.CodEmpresa = {0} and mesas.Numero like '%{1}%'",
                    Motor.Empresa.Codigo, textoSeguro);
                object OSELECT = Motor.Conexao.Select(SELECT);
                dataTable = (DataTable)OSELECT;
            }
            catch (Exception) { }
            return dataTable;
        }

        /// <summary>
        /// Opens an account only when no open row exists for the same table and document. Returns
        /// the new mesa_conta key, or 0 when one was already open or the insert failed. The stored
        /// name appends the table code, so Nome "Balcao" at table 5 becomes "Balcao 5".
        /// </summary>
        public static int AbrirMesa(int CodMesa, int CodDocumento, String Nome)
        {
            int mesaId = 0;
            try
            {
                if (VerificarEstadoMesa(CodMesa, CodDocumento) == false)
                {
                    List<String> campos = new List<String>();
                    campos.Add(Constante.Campo.Nomecliente);
                    campos.Add(Constante.Campo.DataAbertura);
                    campos.Add(Constante.Campo.CodMesa);
                    campos.Add(Constante.Campo.CodDocumento);
                    campos.Add(Constante.Campo.CodEstado);
                    List<Object> valores = new List<object>();
                    valores.Add(Nome + " " + CodMesa.ToString());
                    // ToLongDateString carries no time of day, so the string handed to
                    // GetDataTimeMysql holds only the current date.
                    valores.Add(Motor.GetDataTimeMysql(Motor.getDataActual().ToLongDateString()));
                    valores.Add(CodMesa);
                    valores.Add(CodDocumento);
                    valores.Add(EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO));
                    mesaId = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Constante.Tabela.Mesa_Conta, campos, valores));
                } }
            catch
            { }
            return mesaId;
        }

        /// <summary>
        /// Updates the mesa_conta row whose key is Codigo, setting DataFecho to today's date and
        /// the state to the id for FECHADO. Errors are ignored and nothing is returned.
        /// </summary>
        public static void FecharMesa(int Codigo, int CodMesa, int CodDocumento)
        {
            try
            {
                List<String> campos = new List<String>();
                campos.Add(Constante.Campo.DataFecho);
                campos.Add(Constante.Campo.CodEstado);
                List<Object> valores = new List<object>();
                valores.Add(Motor.GetDataTimeMysql(Motor.getDataActual().ToLongDateString()));
                valores.Add(EstadoRentatix.GetIdEstado(EstadoRentatix.Status.FECHADO));
                Motor.Conexao.Update(Constante.Tabela.Mesa_Conta, campos, valores, Codigo);
            }
            catch
            { }
        }

        /// <summary>
        /// Same update as FecharMesa, but with the state id for ANULADO.
        /// </summary>
        public static void AnularMesa(int Codigo, int CodMesa, int CodDocumento)
        {
            try
            {
                List<String> campos = new List<String>();
                campos.Add(Constante.Campo.DataFecho);
                campos.Add(Constante.Campo.CodEstado);
                List<Object> valores = new List<object>();
                valores.Add(Motor.GetDataTimeMysql(Motor.getDataActual().ToLongDateString()));
                valores.Add(EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ANULADO));
                Motor.Conexao.Update(Constante.Tabela.Mesa_Conta, campos, valores, Codigo);
            }
            catch
            { }
        }

        /// <summary>
        /// Same as FecharMesa with the PENDENTE state id, so the row also receives a DataFecho date
        /// when marked pending.
        /// </summary>
        public static void PendenteMesa(int Codigo, int CodMesa, int CodDocumento)
        {
            try
            {
                List<String> campos = new List<String>();
                campos.Add(Constante.Campo.DataFecho);
                campos.Add(Constante.Campo.CodEstado);
                List<Object> valores = new List<object>();
                valores.Add(Motor.GetDataTimeMysql(Motor.getDataActual().ToLongDateString()));
                valores.Add(EstadoRentatix.GetIdEstado(EstadoRentatix.Status.PENDENTE));
                Motor.Conexao.Update(Constante.Tabela.Mesa_Conta, campos, valores, Codigo);
            }
            catch
            { }
        }

        /// <summary>
        /// Codes of the tables with at least one open account, each listed once because of the
        /// grouping. An error returns whatever was collected before it.
        /// </summary>
        public static List<String> MesasOcupadas()
        {
            List<String> mesasOcupadas = new List<String>();
            try
            {
                String SELECT1 = String.Format("select codmesa from mesa_conta where CodEstado = {0} Group by codmesa",
                                                EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO));
                DataTable dt_Mesas = Motor.Conexao.Select(SELECT1);
                for (int i = 0; i < dt_Mesas.Rows.Count; i++)
                {
                    mesasOcupadas.Add(dt_Mesas.Rows[i][0].ToString());
                }
            }
            catch { }
            return mesasOcupadas;
        }

        /// <summary>
        /// Returns mesa_conta keys of open accounts on one table. Grouping on the fixed codmesa
        /// collapses the result to at most one row.
        /// </summary>
        public static List<string> VerificarMesaOcupada(int Codigo)
        {
            List<string> resultado = new List<string>();
            try
            {
                String SELECT = String.Format("select Codigo from mesa_conta where Codmesa = {0} and CodEstado = {1} Group by codmesa",
                                                Codigo, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO));
                DataTable dt_Mesas = Motor.Conexao.Select(SELECT);
                for (int i = 0; i < dt_Mesas.Rows.Count; i++)
                {
                    resultado.Add(dt_Mesas.Rows[i][0].ToString());
                }
            }
            catch { }
            return resultado;
        }
        /// <summary>
        /// Maps each open account key of a document to its table code, one entry per table because
        /// of the grouping. For example, open rows 40 on table 3 and 41 on table 5 yield {40:3,
        /// 41:5}. The document code is converted with Conversor.GetNumero before it goes into the
        /// query.
        /// </summary>
        public static Dictionary<int, int> VerificarMesaOcupadaPorDoc(string CodDocumento)
        {
            Dictionary<int, int> resultado = new Dictionary<int, int>();
            try
            {
                String SELECT = String.Format("select Codigo, CodMesa from mesa_conta where CodDocumento = {0} and CodEstado = {1} Group by codmesa",
                                                Conversor.GetNumero(CodDocumento), EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO));
                DataTable dt_Mesas = Motor.Conexao.Select(SELECT);
                for (int i = 0; i < dt_Mesas.Rows.Count; i++)
                {
                    resultado.Add(Conversor.GetNumero(dt_Mesas.Rows[i][0]), Conversor.GetNumero(dt_Mesas.Rows[i][1]));
                }
            }
            catch { }
            return resultado;
        }

        public static bool EstadoTakeAway(int CodTipo)
        {
            bool b = false;
            try
            {

                string SELECT1 = $"select Codigo from documentos where Codestado = {EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO)} and documentos.codempresa = {Motor.Empresa.Codigo} and documentos.codtipodocumento=" + CodTipo + " and documentos.codusuario=" + Motor.UtilizadorCodigo + " and documentos.codmodulo=" + Motor.Modulo + " and mesa is null";
                DataTable dt_detalhe = Motor.Conexao.Select(SELECT1);
            }
            catch { }
            return b;
        }

        /// <summary>
        /// True when an open mesa_conta row exists for this table and document pair; AbrirMesa uses
        /// this to avoid opening a second one. Errors give false.
        /// </summary>
        public static Boolean VerificarEstadoMesa(int CodMesa, int CodDocumento)
        {
            bool resultado = false;
            try
            {
                string SELECT = String.Format("select * from mesa_conta where CodMesa = {0} and CodDocumento = {1} and CodEstado = {2}",
                                                CodMesa, CodDocumento, EstadoRentatix.GetIdEstado(EstadoRentatix.Status.ABERTO));
                DataTable DT_MESA = (System.Data.DataTable)Motor.Conexao.Select(SELECT);

                if (DT_MESA.Rows.Count > 0)
                {
                    resultado = true;
                }
            }
            catch { }
            return resultado;
        }
        #endregion
        /// <summary>
        /// Column names read in Get and written through GetCampos.
        /// </summary>
        public class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string Numero = Constante.Campo.Numero;
            public static string Lugares = Constante.Campo.Lugares;

            public static string CodEstado = Constante.Campo.CodEstado;
            public static string CodLocal = Constante.Campo.CodLocal;
            public static string CodEmpresa = Constante.Campo.CodEmpresa;
        }
    }
}
