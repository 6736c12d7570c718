/*
 * Maps rows of the taxes table to instances and writes them back, with Descricao and Abreviatura
 * as the only written columns. Get loads by code. Inserir inserts, or hands over to Actualizar
 * when Codigo is positive, and both send the columns GetCampos picks with the values GetValores
 * picks in the same order.
 */
using System;
using System.Collections.Generic;
using EvsaLin;
using ObteTo.Utilidades;
using ObteTo.Business;
using static ObteTo.Business.Motor;

namespace EvsaLin {

    public class ImpostoRentatix
    {

        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Impostos;

        public class Campos {

            public Campos() { }

            public static string Codigo = ObteTo.Definicoes.Constante.Campo.Codigo;
            public static string Descricao = ObteTo.Definicoes.Constante.Campo.Descricao;
            public static string Abreviatura = ObteTo.Definicoes.Constante.Campo.Abreviatura;
        }

        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Abreviatura { get; set; }

        public ImpostoRentatix() {}

        public ImpostoRentatix(object Codigo) {
            this.Codigo = Codigo.GetNumero();
        }

        /// <summary>
        /// Fills Descricao and Abreviatura and returns this. Code 0, no matching row or any
        /// exception returns a new empty instance with Codigo 0.
        /// </summary>
        public ImpostoRentatix Get() {
            try {

                if (Codigo == 0) return new ImpostoRentatix();

                System.Data.DataTable Consultar = Motor.BuscarTabela_com_Criterio(Tabela, ObteTo.Definicoes.Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Consultar.Rows.Count > 0) {

                    this.Descricao = Consultar.Rows[0][Campos.Descricao].ToString();
                    this.Abreviatura = Consultar.Rows[0][Campos.Abreviatura].ToString();

                    return this;

                } else {
                    return new ImpostoRentatix();
                }


            }catch (Exception) {
                return new ImpostoRentatix();
            }


        }

        /// <summary>
        /// Each text is included only when non-empty. With Descricao "IVA" and no Abreviatura there
        /// is one column and one value, and GetValores must keep the same conditions to stay
        /// paired.
        /// </summary>
        private List<string> GetCampos() {

            List<string> Campos = new List<string>();

            try {

                if (!string.IsNullOrEmpty(this.Descricao)) Campos.Add(ImpostoRentatix.Campos.Descricao);
                if (!string.IsNullOrEmpty(this.Abreviatura)) Campos.Add(ImpostoRentatix.Campos.Abreviatura);

            }catch (Exception) {

            }

            return Campos;

        }

        private List<object> GetValores() {
            List<object> Valores = new List<object>();

            try {

                if (!string.IsNullOrEmpty(this.Descricao)) Valores.Add(this.Descricao);
                if (!string.IsNullOrEmpty(this.Abreviatura)) Valores.Add(this.Abreviatura);

            }catch (Exception) {

            }

            return Valores;

        }

        /// <summary>
        /// A positive Codigo turns this into an update of that row; otherwise a new row is
        /// inserted. Returns false on any exception.
        /// </summary>
        public bool Inserir() {
            bool Operacao = false;
            if (this.Codigo > 0)
                return Actualizar();

            try {
                Operacao = Conexao.Insert(Tabela, GetCampos(), GetValores());
            } catch (Exception) {
                return false;
            }
            return Operacao;
        }

        public bool Actualizar() {
            bool Operacao = false;

            try {
                Operacao = Conexao.Update(Tabela,GetCampos(), GetValores(), Codigo);
            }catch (Exception) {
                return false;
            }

            return Operacao;

        }

    }
}
