/*
 * Loads, saves, deletes and checks bank accounts, each tied to a bank and a company by code. Get
 * reads one row into the fields and, when asked, also fills the linked bank and company through
 * their own Get. GetCampos and GetValores produce matching column and value lists that Inserir and
 * Actualizar hand to the connection. The static queries limit their results to the company held by
 * Motor.Empresa. Status 1 marks an account as active: Inserir sets it, and BuscarContaBancaria
 * lists only such accounts.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;

namespace EvsaLin
{
    public class ContaBancariaRentatix
    {
        public static string Tabela = Constante.Tabela.ContaBancaria;
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Iban { get; set; }
        /// <summary>
        /// Created up front so Get can set their codes directly and GetCampos can read them without
        /// a null check. Only their codes are stored in this table.
        /// </summary>
        public BancoRentatix Banco = new BancoRentatix();
        public EmpresasRentatix Empresa = new EmpresasRentatix();
        public int Status { get; set; }
        public ContaBancariaRentatix() { }

        public ContaBancariaRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// A positive ciclos also loads the bank and company details, while zero or less stops
        /// after this row's own columns. A zero code, a missing row or any exception returns a
        /// fresh empty instance.
        /// </summary>
        public ContaBancariaRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo == 0) return new ContaBancariaRentatix();
                System.Data.DataTable Tab = Motor.BuscarTabela_com_Criterio(Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Tab.Rows.Count <= 0) return new ContaBancariaRentatix();
                Descricao = Tab.Rows[0][Campos.Descricao].ToString();
                Banco.Codigo = Conversor.GetNumero(Tab.Rows[0][Campos.CodBanco].ToString());
                Empresa.Codigo = Conversor.GetNumero(Tab.Rows[0][Campos.CodEmpresa].ToString());
                Iban = Tab.Rows[0][Campos.Iban].ToString();
                Status = Conversor.GetNumero(Tab.Rows[0][Campos.Status]);
                if (ciclos <= 0) return this;

                if (ciclos > 0)
                {
                    ciclos--;
                    // The return values are ignored. Each Get fills the linked object in place
                    // when its row exists, and otherwise leaves it holding just the code.
                    Banco.Get();
                    Empresa.Get();
                }
                return this;
            }
            catch (Exception) { return new ContaBancariaRentatix(); }
        }

        /// <summary>
        /// Must apply the same tests in the same order as GetValores, since columns and values pair
        /// by position. Take Descricao "A", bank 3, company 0, an empty Iban and Status 1: the
        /// columns are description, bank code and status, and the values are "A", 3 and 1.
        /// </summary>
        private List<String> GetCampos()
        {
            List<string> Cps = new List<string>();
            try
            {
                if (!String.IsNullOrEmpty(Descricao)) Cps.Add(Campos.Descricao);
                if (Banco.Codigo > 0) Cps.Add(Campos.CodBanco);
                if (Empresa.Codigo > 0) Cps.Add(Campos.CodEmpresa);
                if (!String.IsNullOrEmpty(Iban)) Cps.Add(Campos.Iban);
                // Status starts at 0, so it is written unless it has been set negative.
                if (Status >= 0) Cps.Add(Campos.Status);
            }
            catch (Exception) { }
            return Cps;
        }

        private List<Object> GetValores()
        {
            List<Object> Vals = new List<object>();
            try
            {
                if (!String.IsNullOrEmpty(Descricao)) Vals.Add(Descricao);
                if (Banco.Codigo > 0) Vals.Add(Banco.Codigo);
                if (Empresa.Codigo > 0) Vals.Add(Empresa.Codigo);
                if (!String.IsNullOrEmpty(Iban)) Vals.Add(Iban);
                if (Status >= 0) Vals.Add(Status);
            }
            catch (Exception) { }
            return Vals;
        }

        public int Inserir()
        {
            // An existing account is updated instead. The update's bool result goes through
            // Conversor.GetNumero rather than a new code being returned.
            if (Codigo > 0) return Conversor.GetNumero(Actualizar());
            Status = 1;
            try
            {
                // The connection returns the new row's code as a string. It becomes this account's
                // Codigo and the return value, while any exception gives 0.
                string i = Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores());
                Codigo = Conversor.GetNumero(i);
            }
            catch (Exception e)
            {
                return 0;
            }
            return Codigo;
        }

        public bool Actualizar()
        {
            bool Result = false;

            try
            {
                Result = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception e)
            {
                return false;
            }
            return Result;
        }

        /// <summary>
        /// Removes the account's payment-method links (formapagamentocontabancaria) and then the
        /// account itself; false when the delete fails.
        /// </summary>
        public bool Eliminar()
        {
            bool Result = false;
            try
            {
                FormaPagamentoContaRentatix.EliminarPorConta(Codigo);
                Result = Motor.Conexao.Delete(Tabela, Campos.Codigo + " = " + Codigo.ToString());
            }
            catch (Exception e)
            {
                return false;
            }
            return Result;
        }

        public static System.Data.DataTable BuscarContaBancaria()
        {
            System.Data.DataTable Tab = new System.Data.DataTable();
            try
            {
                string sql = "select Bancos.Descricao as Banco, contabancaria.Descricao, contabancaria.iban from contabancaria join bancos on bancos.codigo = contabancaria.codbanco";
                // Lists the active accounts of the company held by Motor, each with its bank's
                // description. An exception leaves an empty table.
                sql += " where contabancaria.codempresa=" + Motor.Empresa.Codigo.ToString() + " and contabancaria.status = 1";
                object o = Motor.Conexao.Select(sql);
                Tab = (System.Data.DataTable)o;

            }
            catch (Exception) { }
            return Tab;
        }

        public static bool VerificarNUmerodaconta(string Numero, int codconta)
        {
            bool Result = false;
            try
            {
                // Backslashes and single quotes are doubled so the number fits inside the quoted
                // literal. Excluding codconta lets an account being edited keep its own number.
                // True means another account of the current company already has it, and any error
                // gives false.
                string sql = "select*from contabancaria where descricao like '" + (Numero ?? "").Replace("\\", "\\\\").Replace("'", "''") + "' and Codigo != " + codconta.ToString() + " and codempresa = " + Motor.Empresa.Codigo.ToString();
                object o = Motor.Conexao.Select(sql);
                System.Data.DataTable Tab = (System.Data.DataTable)o;
                if (Tab.Rows.Count > 0)
                {
                    Result = true;
                }

            }
            catch (Exception) { }
            return Result;
        }
        public static bool VerificarIban(string Numero, int codconta)
        {
            bool Result = false;
            try
            {
                // Same check as the one on the description, applied to the IBAN column.
                string sql = "select*from contabancaria where iban like '" + (Numero ?? "").Replace("\\", "\\\\").Replace("'", "''") + "' and Codigo != " + codconta.ToString() + " and codempresa = " + Motor.Empresa.Codigo.ToString();
                object o = Motor.Conexao.Select(sql);
                System.Data.DataTable Tab = (System.Data.DataTable)o;
                if (Tab.Rows.Count > 0)
                {
                    Result = true;
                }

            }
            catch (Exception) { }
            return Result;
        }
        public class Campos
        {
            public Campos() { }
            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
            public static string CodBanco = Constante.Campo.CodBanco;
            public static string CodEmpresa = Constante.Campo.CodEmpresa;
            public static string Iban = Constante.Campo.Iban;
            public static string Status = Constante.Campo.status;
        }
    }
}
