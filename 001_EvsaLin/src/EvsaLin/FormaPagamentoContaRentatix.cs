/*
 * Loads and saves rows that link a bank account to a payment form, with a rate and a status. An
 * instance gets its Codigo from the constructor or from a lookup by account and form. A Get call
 * then fills the scalar fields and the codes of the nested ContaBancaria and FormaPagamento
 * objects, and loads those too when asked. Saving goes through Inserir or Actualizar, which pair
 * the column list from GetCampos with the value list from GetValores by position. Static helpers
 * find link codes, list links per payment form, or remove every link of an account.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using ObteTo.Business;

namespace EvsaLin
{
    public class FormaPagamentoContaRentatix
    {

        /// <summary>
        /// Column names taken from Constante. Get reads rows with them and GetCampos emits them, so
        /// a change here affects both loading and saving.
        /// </summary>
        public class Campos
        {
            public static string
            Codigo = Constante.Campo.Codigo,
            status = Constante.Campo.status,
            CodConta = Constante.Campo.CodConta,
            CodForma = Constante.Campo.CodFormaPagamento,
            Taxa = Constante.Campo.Taxa;
        }

        public static string Tabela = Constante.Tabela.FormaPagamentoContaBancaria;

        public int Codigo { get; set; }
        public int status { get; set; }
        public double Taxa { get; set; }

        /// <summary>
        /// Both nested objects are created with the instance, so Get can set their Codigo and load
        /// them without null checks.
        /// </summary>
        public ContaBancariaRentatix ContaBancaria = new ContaBancariaRentatix();
        public FormaPagamentoRentatix FormaPagamento = new FormaPagamentoRentatix();

        public FormaPagamentoContaRentatix()
        {
        }

        public FormaPagamentoContaRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// ciclos limits nested loading. At 0 only the codes are set; above 0 it is decremented and
        /// passed to ContaBancaria.Get, and FormaPagamento.Get is called. Get(2), for example,
        /// loads the account with 1. A zero Codigo, a missing row or an exception returns a new
        /// empty object while this stays unchanged or half filled, so callers should use the
        /// returned value.
        /// </summary>
        public FormaPagamentoContaRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo == 0) return new FormaPagamentoContaRentatix();
                DataTable dtAux = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo);
                if (dtAux.Rows.Count > 0)
                {
                    status = Conversor.GetNumero(dtAux.Rows[0][Campos.status]);
                    ContaBancaria.Codigo = Conversor.GetNumero(dtAux.Rows[0][Campos.CodConta]);
                    FormaPagamento.Codigo = Conversor.GetNumero(dtAux.Rows[0][Campos.CodForma]);
                    Taxa = Conversor.GetDouble(dtAux.Rows[0][Campos.Taxa]);
                    if (ciclos > 0)
                    {
                        ciclos--;
                        ContaBancaria.Get(ciclos);
                        FormaPagamento.Get();
                    }
                    return this;
                }
                else
                {
                    return new FormaPagamentoContaRentatix();
                }
            }
            catch (Exception)
            {
                return new FormaPagamentoContaRentatix();
            }
        }

        /// <summary>
        /// Resolves Codigo from the account and form pair first, overwriting this.Codigo even when
        /// the result is 0. On success it always loads the nested objects, the account with depth
        /// 2.
        /// </summary>
        public FormaPagamentoContaRentatix Get(int CodConta, int CodForma)
        {
            try
            {
                Codigo = GetCodigoFormaPagamentoConta(CodConta, CodForma);
                if (Codigo == 0) return new FormaPagamentoContaRentatix();
                DataTable dtAux = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo);
                if (dtAux.Rows.Count > 0)
                {
                    status = Conversor.GetNumero(dtAux.Rows[0][Campos.status]);
                    ContaBancaria.Codigo = Conversor.GetNumero(dtAux.Rows[0][Campos.CodConta]);
                    FormaPagamento.Codigo = Conversor.GetNumero(dtAux.Rows[0][Campos.CodForma]);
                    Taxa = Conversor.GetDouble(dtAux.Rows[0][Campos.Taxa]);
                    ContaBancaria.Get(2);
                    FormaPagamento.Get();
                    return this;
                }
                else
                {
                    return new FormaPagamentoContaRentatix();
                }
            }
            catch (Exception)
            {
                return new FormaPagamentoContaRentatix();
            }
        }

        /// <summary>
        /// Returns the first matching link code, or 0 when there is no match or the query fails.
        /// </summary>
        public static int GetCodigoFormaPagamentoConta(int CodConta, int CodForma)
        {
            int codig = 0;
            try
            {
                string cm = string.Format("select Codigo from formapagamentocontabancaria where CodConta={0} and CodFormaPagamento={1}", CodConta, CodForma);
                DataTable dt = Motor.Conexao.Select(cm);
                if (dt.Rows.Count > 0)
                {
                    codig = Conversor.GetNumero(dt.Rows[0][0]);
                }
            }
            catch (Exception)
            { }
            return codig;
        }

        /// <summary>
        /// GetCampos and GetValores must test the same conditions in the same order, because Insert
        /// and Update pair names and values by position. Example: account 0, form 5, Taxa 1.5,
        /// status 1 gives columns CodForma, Taxa, status with values 5, 1.5, 1.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> List = new List<string>();
            try
            {
                if (ContaBancaria.Codigo > 0) List.Add(Campos.CodConta);
                if (FormaPagamento.Codigo > 0) List.Add(Campos.CodForma);
                if (Taxa >= 0) List.Add(Campos.Taxa);
                if (status >= 0) List.Add(Campos.status);

            }
            catch (Exception)
            {
            }
            return List;
        }

        List<object> GetValores()
        {
            List<object> List = new List<object>();
            try
            {
                if (ContaBancaria.Codigo > 0) List.Add(ContaBancaria.Codigo);
                if (FormaPagamento.Codigo > 0) List.Add(FormaPagamento.Codigo);
                if (Taxa >= 0) List.Add(Taxa);
                if (status >= 0) List.Add(status);
            }
            catch (Exception)
            {
            }
            return List;
        }

        /// <summary>
        /// A positive Codigo makes this an update. Otherwise status is forced to 1 before the lists
        /// are built. Codigo is not set from the inserted row here.
        /// </summary>
        public bool Inserir()
        {
            bool resp = false;
            if (this.Codigo > 0) return this.Actualizar();
            try
            {
                status = 1;
                resp = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception)
            {
                return false;
            }
            return resp;
        }

        public bool Actualizar()
        {
            bool resp = false;
            try
            {
                resp = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception)
            {
                return false;
            }
            return resp;
        }

        /// <summary>
        /// Returns the first column of the first row linking this account to form code 3, or 0 when
        /// there is none.
        /// </summary>
        public static int CodFormaPagamentoContaTransferencia(int codConta)
        {
            int codForma = 0;
            try
            {
                String cm = "select* from formapagamentocontabancaria where CodConta=" + codConta.ToString() + " and CodFormaPagamento=3";
                DataTable dtaux = Motor.Conexao.Select(cm);
                if (dtaux.Rows.Count > 0)
                {
                    codForma = Conversor.GetNumero(dtaux.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return codForma;
        }

        /// <summary>
        /// Tries to delete each link of the account. When a delete reports false, the link is
        /// reloaded and kept with status 0 instead. The result is true even if those updates fail,
        /// and false only when an exception occurs.
        /// </summary>
        public static bool EliminarPorConta(int CodConta)
        {
            bool resp = false;
            try
            {
                string cm = "select Codigo from " + Tabela + " where " + Campos.CodConta + " = " + CodConta;
                DataTable dtaux = Motor.Conexao.Select(cm);
                for (int c = 0; c < dtaux.Rows.Count; c++)
                {
                    if (!Motor.Conexao.Delete(Tabela, " Codigo = " + dtaux.Rows[c][0]))
                    {
                        FormaPagamentoContaRentatix aux = new FormaPagamentoContaRentatix(dtaux.Rows[c][0]).Get(2);
                        aux.status = 0;
                        aux.Actualizar();
                    }
                }
                resp = true;
            }
            catch (Exception)
            {
                return false;
            }
            return resp;
        }

        /// <summary>
        /// Lists link codes and accounts for one payment form, limited to bank accounts of the
        /// current company (Motor.Empresa.Codigo).
        /// </summary>
        public static DataTable BuscarPorCodForma(int CodForma)
        {
            DataTable dtaux = new DataTable();
            try
            {
                string cm = "select formapagamentocontabancaria.Codigo, CodConta from formapagamentocontabancaria " +
                    string.Format("JOIN contabancaria on contabancaria.Codigo = formapagamentocontabancaria.CodConta where CodFormaPagamento = {0} and contabancaria.CodEmpresa = {1};", CodForma, Motor.Empresa.Codigo);
                dtaux = Motor.Conexao.Select(cm);
            }
            catch (Exception) { }
            return dtaux;
        }
    }
}
