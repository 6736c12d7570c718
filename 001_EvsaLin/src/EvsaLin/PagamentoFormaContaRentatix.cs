/*
 * Links one payment to one account-bound payment form in the pagamentoconta table and saves that
 * link through Motor. Get reads the two foreign keys and, while its depth counter is above zero,
 * asks the referenced payment and form to load themselves with one level less. Inserir and
 * Actualizar write only the keys above zero, through GetCampos and GetValores, which must keep the
 * same order.
 */
using System;
using System.Collections.Generic;
using ObteTo.Utilidades;
using ObteTo.Business;
using System.Data;
using ObteTo.Definicoes;

namespace EvsaLin
{
    public class PagamentoFormaContaRentatix
    {
        public static string Tabela = Constante.Tabela.PagamentoConta;
        public class Campos
        {
            public static string Codigo         = Constante.Campo.Codigo;
            public static string CodPagamento   = Constante.Campo.CodPagamento;
            public static string CodFormaConta  = Constante.Campo.CodFormaConta;
        }

        public int Codigo { get; set; }
        /// <summary>
        /// Both references start as empty objects, so Get, GetCampos and GetValores can set or read
        /// their Codigo without null checks.
        /// </summary>
        public PagamentoRentatix Pagamento = new PagamentoRentatix();
        public FormaPagamentoContaRentatix FormaPagamentoConta = new FormaPagamentoContaRentatix();

        public PagamentoFormaContaRentatix() { }
        public PagamentoFormaContaRentatix(Object Codigo) 
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Example: ciclos 1 loads the two keys, then calls Pagamento.Get(0) and
        /// FormaPagamentoConta.Get(0); ciclos 0 stops after the keys. Codigo 0, no row or an
        /// exception return a new empty instance instead of this.
        /// </summary>
        public PagamentoFormaContaRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo == 0) return new PagamentoFormaContaRentatix();
                DataTable DT = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (DT.Rows.Count <= 0) return new PagamentoFormaContaRentatix();

                Pagamento.Codigo = Conversor.GetNumero(DT.Rows[0][Campos.CodPagamento]);
                FormaPagamentoConta.Codigo = Conversor.GetNumero(DT.Rows[0][Campos.CodFormaConta]);

                if (ciclos <= 0) return this;
                if (ciclos > 0)
                {
                    ciclos--;
                    Pagamento.Get(ciclos);
                    FormaPagamentoConta.Get(ciclos);
                }
                return this;
            }
            catch (Exception) { return new PagamentoFormaContaRentatix(); }
        }
        /// <summary>
        /// Leaves out a reference whose Codigo is 0 or less, so an unset side is not written;
        /// GetValores applies the same tests in the same order.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();

            try
            {
                if (this.Pagamento.Codigo > 0)
                    Campos.Add(PagamentoFormaContaRentatix.Campos.CodPagamento);
                if (this.FormaPagamentoConta.Codigo > 0)
                    Campos.Add(PagamentoFormaContaRentatix.Campos.CodFormaConta);  
            }
            catch (Exception) { }
            return Campos;
        }

        private List<object> GetValores()
        {
            var Valores = new List<object>();

            try
            {
                if (this.Pagamento.Codigo > 0)
                    Valores.Add(Pagamento.Codigo);
                if (this.FormaPagamentoConta.Codigo > 0)
                    Valores.Add(FormaPagamentoConta.Codigo);
            }
            catch (Exception) { }
            return Valores;
        }
        /// <summary>
        /// A positive Codigo routes to Actualizar; otherwise a new row is inserted with whichever
        /// keys are set.
        /// </summary>
        public bool Inserir()
        {
            bool Inseriu = false;

            if (this.Codigo > 0) return Actualizar();
            try
            {
                Inseriu = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
            }
            catch (Exception) { return false; }

            return Inseriu;
        }
        public bool Actualizar()
        {
            bool Actualizou = false;

            try
            {
                Actualizou = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception) { return false; }

            return Actualizou;
        }
    }
}
