/*
 * Maps one row of the payments table to an object and back, and offers static queries that total
 * or list payments by shift, document, entity, bank account or payment form. The static helpers
 * build SQL text, run it through Motor.Conexao.Select or Motor.BuscarTabela_com_Criterio, and
 * return a DataTable or a number. Each helper catches every exception and returns its starting
 * value, an empty table or 0. On the instance side, Get fills the object from its Codigo. Inserir
 * and Actualizar write it back through GetCampos and GetValores, two parallel lists whose entries
 * must line up one to one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObteTo.Utilidades;
using ObteTo.Business;
using ObteTo.Definicoes;

namespace EvsaLin
{
/// <summary>
/// One instance is one payment; the linked document, payment form and seller shift are held as
/// objects but are only partly filled by Get.
/// </summary>
public class PagamentoRentatix
    {
    /// <summary>
    /// Table name shared by GetByDocumento, Get, Inserir and Actualizar; the hand-written SQL below
    /// names the pagamentos table directly instead.
    /// </summary>
    public static string Tabela = Constante.Tabela.Pagamentos;
    /// <summary>
    /// Column names used both to read fields out of a DataRow in Get and to build the column list
    /// in GetCampos.
    /// </summary>
    public class Campos
        {
        public static string Codigo = Constante.Campo.Codigo;
        public static string Descricao = Constante.Campo.Descricao;
        public static string CodDocumento = Constante.Campo.CodDocumento;
        public static string CodForma = Constante.Campo.CodFormaPagamento;
        public static string CodTurno = Constante.Campo.CodTurno;
        public static string Valor = Constante.Campo.Valor;
        public static string Recebido = Constante.Campo.Recebido;
        public static string Troco = Constante.Campo.Troco;
        public static string Data = Constante.Campo.Data;
        public static string Hora = Constante.Campo.Hora;
        public static string Taxa = Constante.Campo.Taxa;
        public static string Moeda = Constante.Campo.Moeda;
        }

    /// <summary>
    /// Zero means the payment has no stored row yet: Get returns an empty instance for it, and
    /// Inserir only inserts when Codigo is not positive, otherwise it updates.
    /// </summary>
    public int Codigo { get; set; }
    public string Descricao { get; set; }
    public double Valor { get; set; }
    public double Recebido { get; set; }
    public double Troco { get; set; }
    public DateTime Data { get; set; }
    public DateTime Hora { get; set; }
    public double Taxa { get; set; }
    public string Moeda { get; set; }
    /// <summary>
    /// Created up front so Get can set Documento.Codigo and GetCampos can read it without null
    /// checks.
    /// </summary>
    public DocumentoRentatix Documento = new DocumentoRentatix();
    public FormaPagamentoRentatix FormaPagamento = new FormaPagamentoRentatix();
    /// <summary>
    /// Get sets only the Codigo of the shift and never loads the rest of it; Inserir replaces that
    /// Codigo with the currently open shift.
    /// </summary>
    public TurnoVendedorRentatix TurnoVendedor = new TurnoVendedorRentatix();

    public PagamentoRentatix() { }
    /// <summary>
    /// Only converts and stores the key with Conversor.GetNumero; nothing is read from the database
    /// until Get is called.
    /// </summary>
    public PagamentoRentatix(object Codigo)
        {
        this.Codigo = Conversor.GetNumero(Codigo);
        }
    /// <summary>
    /// Returns every payment row whose CodDocumento equals the argument, or an empty table if the
    /// query throws.
    /// </summary>
    public static DataTable GetByDocumento(int CodDocumento)
        {
        DataTable dt = new DataTable();
        try
            {
            dt = Motor.BuscarTabela_com_Criterio(Tabela, Campos.CodDocumento + "=" + CodDocumento.ToString());
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// Groups the shift's payments by the document type's financeiro value, giving one summed valor
    /// per value, for example one CREDITO row and one DEBITO row; codCaixa is matched against
    /// pagamentos.codturno.
    /// </summary>
    public static DataTable GetFluxoTurnoVendedor(int codCaixa)
        {
        DataTable dt = new DataTable();
        try
            {
            string strSql = "select tipodocumento.financeiro, sum(pagamentos.valor) as valor from pagamentos join documentos on documentos.codigo = pagamentos.coddocumento";
            strSql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where pagamentos.codturno = " + codCaixa.ToString() + " group by tipodocumento.financeiro";
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// Same query as GetFluxoTurnoVendedor but restricted to financeiro CREDITO, so the result has
    /// at most one row.
    /// </summary>
    public static DataTable GetEntradasTurnoVendedor(int codCaixa)
        {
        DataTable dt = new DataTable();
        try
            {
            string strSql = "select tipodocumento.financeiro, sum(pagamentos.valor) as valor from pagamentos join documentos on documentos.codigo = pagamentos.coddocumento";
            strSql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where tipodocumento.financeiro like 'CREDITO' and pagamentos.codturno = " + codCaixa.ToString() + " group by tipodocumento.financeiro";
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// Reaches the bank account through pagamentoconta and formapagamentocontabancaria, so only
    /// payments with a pagamentoconta link appear; dates pass through Motor.GetDataMysql and SQL
    /// between includes both bounds.
    /// </summary>
    public static DataTable GetPagamentoContaBancaria(int CodConta,DateTime Inicio,DateTime Termino)
        {
        DataTable dt = new DataTable();
        try
            {
            string strSql = "select Pagamentos.codigo, Pagamentos.hora, pagamentos.descricao, pagamentos.valor, tipodocumento.financeiro, usuarios.nome from pagamentos";
            strSql += " join documentos on documentos.codigo=pagamentos.coddocumento join usuarios on usuarios.codigo = documentos.codusuario";
            strSql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
            strSql += " join pagamentoconta on pagamentoconta.codpagamento = pagamentos.codigo join formapagamentocontabancaria on formapagamentocontabancaria.codigo = pagamentoconta.codformaconta";
            strSql += " where formapagamentocontabancaria.codconta = "+CodConta.ToString()+" and pagamentos.data between '"+Motor.GetDataMysql(Inicio)+ "' and '" + Motor.GetDataMysql(Termino) + "'";
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// Filters on payment form code 1, the same code GetSaldoNumerario sums over, within the
    /// inclusive date range.
    /// </summary>
    public static DataTable GetPagamentoNumerario(DateTime Inicio, DateTime Termino)
        {
        DataTable dt = new DataTable();
        try
            {
            string strSql = "select Pagamentos.codigo, Pagamentos.hora, pagamentos.descricao, pagamentos.valor, tipodocumento.financeiro, usuarios.nome from pagamentos";
            strSql += " join documentos on documentos.codigo=pagamentos.coddocumento join usuarios on usuarios.codigo = documentos.codusuario";
            strSql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
            strSql += " where Pagamentos.CodFormaPagamento =1 and pagamentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "'";
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// Lists an entity's payments with TemCartao = 0; GetPagamentoEntidadeCartao is the same query
    /// with TemCartao = 1, so together they cover both flag values.
    /// </summary>
    public static DataTable GetPagamentoEntidade(DateTime Inicio, DateTime Termino, int CodEntidade)
        {
        DataTable dt = new DataTable();
        try
            {
            string strSql = "select Pagamentos.codigo, Pagamentos.hora, pagamentos.descricao, pagamentos.valor, tipodocumento.financeiro, usuarios.nome from pagamentos";
            strSql += " join documentos on documentos.codigo=pagamentos.coddocumento join usuarios on usuarios.codigo = documentos.codusuario";
            strSql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
            strSql += " where pagamentos.TemCartao=0 and documentos.codentidade = "+CodEntidade.ToString() + " and pagamentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "'";
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// Counterpart of GetPagamentoEntidade for rows with TemCartao = 1.
    /// </summary>
    public static DataTable GetPagamentoEntidadeCartao(DateTime Inicio, DateTime Termino, int CodEntidade)
        {
        DataTable dt = new DataTable();
        try
            {
            string strSql = "select Pagamentos.codigo, Pagamentos.hora, pagamentos.descricao, pagamentos.valor, tipodocumento.financeiro, usuarios.nome from pagamentos";
            strSql += " join documentos on documentos.codigo=pagamentos.coddocumento join usuarios on usuarios.codigo = documentos.codusuario";
            strSql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento";
            strSql += " where pagamentos.TemCartao=1 and documentos.codentidade = " + CodEntidade.ToString() + " and pagamentos.data between '" + Motor.GetDataMysql(Inicio) + "' and '" + Motor.GetDataMysql(Termino) + "'";
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// Computes the balance across all dates for payment form 1 as CREDITO total minus the other
    /// group's total. For example, groups CREDITO 500 and DEBITO 200 give 300. No rows give 0. An
    /// exception returns 0, because Saldo is only assigned after the loop.
    /// </summary>
    public static double GetSaldoNumerario()
        {
        double Saldo = 0;
        try
            {
            string strSql = "select sum(pagamentos.valor) as Total, tipodocumento.financeiro from pagamentos";
            strSql += " join documentos on documentos.codigo = pagamentos.coddocumento join usuarios on usuarios.codigo = documentos.codusuario";
            strSql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where Pagamentos.CodFormaPagamento = 1 group by TipoDocumento.Financeiro";
            DataTable dtT = Motor.Conexao.Select(strSql);
            double Entrada = 0;
            double Saida = 0;
            for (int i = 0; i < dtT.Rows.Count; i++)
                {
                // Exact, case-sensitive string comparison in C#, while several queries above use
                // SQL like; any financeiro text other than CREDITO is counted as Saida.
                if (dtT.Rows[i]["financeiro"].ToString()=="CREDITO")
                    {
                    Entrada = Conversor.GetDouble(dtT.Rows[i]["Total"]);
                    }
                else
                    {
                    Saida = Conversor.GetDouble(dtT.Rows[i]["Total"]);
                    }
                }
            Saldo = Entrada - Saida;
            }
        catch (Exception)
            {
            }
        return Saldo;
        }
    /// <summary>
    /// For one shift, sums CREDITO payments per payment form description, smallest total first.
    /// </summary>
    public static DataTable PagamentosRecebidoTurno(int CodCaixa)
        {
        DataTable dt = new DataTable();
        try
            {
            string strSql = "select formapagamento.descricao, sum(pagamentos.valor) as Total from pagamentos";
            strSql += " join formapagamento on formapagamento.codigo = pagamentos.codformapagamento join documentos on documentos.codigo = pagamentos.coddocumento";
            strSql += " join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento where tipodocumento.financeiro like 'CREDITO' and pagamentos.codturno = " + CodCaixa.ToString();
            strSql += " group by formapagamento.descricao order by Total";
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// Lists each CREDITO payment of the shift on its own row, with Valor aliased as Total so it
    /// matches the column name of PagamentosRecebidoTurno.
    /// </summary>
    public static DataTable PagamentosRecebido(int CodCaixa)
        {
        DataTable dt = new DataTable();
        try
            {
            string strSql = "select Pagamentos.Descricao, Pagamentos.Valor as Total from Pagamentos join Documentos on Documentos.Codigo = Pagamentos.CodDocumento";
            strSql += " join TipoDocumento on TipoDocumento.Codigo = Documentos.CodTipoDocumento where TipoDocumento.Financeiro = 'CREDITO' and Pagamentos.CodTurno =" + CodCaixa.ToString();
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// DEBITO counterpart of PagamentosRecebido, with the same columns and the same shift filter.
    /// </summary>
    public static DataTable PagamentosTrurnoSaida(int CodCaixa)
        {
        DataTable dt = new DataTable();
        try
            {
            string strSql = "select Pagamentos.Descricao, Pagamentos.Valor as Total from Pagamentos join Documentos on Documentos.Codigo = Pagamentos.CodDocumento";
            strSql += " join TipoDocumento on TipoDocumento.Codigo = Documentos.CodTipoDocumento where TipoDocumento.Financeiro = 'DEBITO' and Pagamentos.CodTurno =" + CodCaixa.ToString();
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {
            }
        return dt;
        }
    /// <summary>
    /// Sums payments of documents belonging to the entity that are in state FECHADO and have
    /// retificado = 0. An aggregate without group by always yields one row, so dt.Rows[0] exists
    /// when the query succeeds; on any exception the result stays 0.
    /// </summary>
    public static double GetTotalPagoEntidade(int codEntidade)
        {
        double Total = 0;
        try
            {
            string strSql = "select sum(pagamentos.valor) as total from Pagamentos join documentos on documentos.codigo = pagamentos.coddocumento";
            strSql += " where codentidade = " + codEntidade.ToString() + " and documentos.estado like 'FECHADO' and documentos.retificado = 0";
            DataTable dt = Motor.Conexao.Select(strSql);
            Total = Conversor.GetDouble(dt.Rows[0][0]);
            }
        catch (Exception)
            {
            }
        return Total;
        }
    /// <summary>
    /// Takes the Recebido of the payment with the highest codigo for the document, treated as the
    /// latest; the result is 0 when the document has no payments.
    /// </summary>
    public static double GetValorReciboActual(int CodDocumento)
        {
        double Total = 0;
        try
            {
            string strSql = "select Recebido from pagamentos where coddocumento=" + CodDocumento.ToString()+ " order by codigo desc limit 1";
            DataTable dt = Motor.Conexao.Select(strSql);
            if (dt.Rows.Count>0)
                {
                Total = Conversor.GetDouble(dt.Rows[0][0]);
                }
            }
        catch (Exception)
            {
            }
        return Total;
        }
    /// <summary>
    /// ciclos bounds how deep linked objects are loaded: with the default 1, this payment is
    /// filled, ciclos drops to 0 and is passed to Documento.Get, and FormaPagamento.Get runs once.
    /// With 0, only the codes of the links are set. If Codigo is 0, no row matches or anything
    /// throws, a new empty instance is returned rather than this, so callers must use the return
    /// value.
    /// </summary>
    public PagamentoRentatix Get(int ciclos = 1)
        {
        try
            {
            if (Codigo == 0)
                return new PagamentoRentatix();
            DataTable dt = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
            if (dt.Rows.Count>0)
                {
                // Data and Hora are not read from the row, so after Get they keep whatever values
                // the object already held.
                Descricao = dt.Rows[0][Campos.Descricao].ToString();
                Documento.Codigo = Conversor.GetNumero(dt.Rows[0][Campos.CodDocumento]);
                FormaPagamento.Codigo = Conversor.GetNumero(dt.Rows[0][Campos.CodForma]);
                TurnoVendedor.Codigo = Conversor.GetNumero(dt.Rows[0][Campos.CodTurno]);
                Valor = Conversor.GetDouble(dt.Rows[0][Campos.Valor]);
                Recebido = Conversor.GetDouble(dt.Rows[0][Campos.Recebido]);
                Troco = Conversor.GetDouble(dt.Rows[0][Campos.Troco]);
                Moeda = dt.Rows[0][Campos.Moeda].ToString();
                Taxa = Conversor.GetDouble(dt.Rows[0][Campos.Taxa]);
                // Decrementing before recursing passes a smaller budget to Documento.Get.
                if (ciclos > 0)
                    {
                    ciclos--;
                    Documento.Get(ciclos);
                    FormaPagamento.Get();
                    }
                }
            else
                {
                return new PagamentoRentatix();
                }
            return this;
            }
        catch (Exception)
            {
            return new PagamentoRentatix();
            }
        }
    /// <summary>
    /// Returns the whole most recent payment row of the document, chosen by the same highest-codigo
    /// ordering as GetValorReciboActual, or an empty table.
    /// </summary>
    public static DataTable BuscarUltimoPagamento(int CodDocuemnto)
        {
        DataTable dt = new DataTable();
        try
            {
           string strSql = "select *from pagamentos where coddocumento="+CodDocuemnto.ToString()+" order by codigo desc limit 1";
            dt = Motor.Conexao.Select(strSql);
            }
        catch (Exception)
            {

            }
        return dt;
        }
    /// <summary>
    /// Lists only the columns whose property counts as set: non-empty strings, positive codes,
    /// non-default dates and positive Valor and Recebido. Troco and Taxa are included at zero.
    /// GetValores must apply the same tests in the same order, otherwise column names and values
    /// pair up wrongly in the insert or update.
    /// </summary>
    List<string> GetCampos()
        {
        var lista = new List<string>();
        try
            {
            if (!String.IsNullOrEmpty(Descricao)) lista.Add(Campos.Descricao);
            if (Documento.Codigo > 0) lista.Add(Campos.CodDocumento);
            if (FormaPagamento.Codigo > 0) lista.Add(Campos.CodForma);
            if (TurnoVendedor.Codigo > 0) lista.Add(Campos.CodTurno);
            if (Data!=default(DateTime))lista.Add(Campos.Data);
            if (Hora != default(DateTime)) lista.Add(Campos.Hora);
            if (Valor > 0) lista.Add(Campos.Valor);
            if (Recebido > 0) lista.Add(Campos.Recebido);
            // Uses >= so a zero change amount is still written, unlike Valor and Recebido, which
            // are skipped at zero.
            if (Troco >= 0) lista.Add(Campos.Troco);
            if (Taxa >= 0) lista.Add(Campos.Taxa);
            if (!String.IsNullOrEmpty(Moeda)) lista.Add(Campos.Moeda);
            }
        catch (Exception) { }
        return lista;
        }
    /// <summary>
    /// Mirror of GetCampos; each condition here must match the condition at the same position there
    /// so the two lists stay index-aligned.
    /// </summary>
    List<object> GetValores()
        {
        var lista = new List<object>();
        try
            {
            if (!String.IsNullOrEmpty(Descricao)) lista.Add(Descricao);
            if (Documento.Codigo > 0) lista.Add(Documento.Codigo);
            if (FormaPagamento.Codigo > 0) lista.Add(FormaPagamento.Codigo);
            if (TurnoVendedor.Codigo > 0) lista.Add(TurnoVendedor.Codigo);
            if (Data != default(DateTime)) lista.Add(Data);
            if (Hora != default(DateTime)) lista.Add(Hora);
            if (Valor > 0) lista.Add(Valor);
            if (Recebido > 0) lista.Add(Recebido);
            if (Troco >= 0) lista.Add(Troco);
            if (Taxa >= 0) lista.Add(Taxa);
            if (!String.IsNullOrEmpty(Moeda)) lista.Add(Moeda);
            }
        catch (Exception) { }
        return lista;
        }
    /// <summary>
    /// Delegates to Actualizar when the payment already has a key. Otherwise it stamps the open
    /// shift, inserts, and stores the key returned by InsertGetCodigo; success means that key
    /// converted to a positive number.
    /// </summary>
    public bool Inserir()
        {
        bool Resultado = false;
        if (Codigo > 0)
            return Actualizar();
        // Done before GetCampos and GetValores are built, so CodTurno is included whenever
        // Motor.CodigoTurnoAberto is positive, whatever shift the object held before.
        TurnoVendedor.Codigo = Motor.CodigoTurnoAberto;
        try
            {
            Codigo=Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores()));
            if (Codigo > 0)
                {
                Resultado = true;
                }
            }
        catch (Exception)
            {

            // An exception leaves Codigo unchanged and reports failure.
            return false;
            }
        return Resultado;
        }
    /// <summary>
    /// Updates the row identified by Codigo using the same filtered lists as Inserir. A property
    /// that fails its filter, such as Valor 0 or an empty Descricao, is not sent in the update.
    /// Returns false when Update throws.
    /// </summary>
    public bool Actualizar()
        {
        bool Resultado = false;
        try
            {
            Resultado = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
        catch (Exception)
            {

            return false;
            }
        return Resultado;
        }

    }
}
