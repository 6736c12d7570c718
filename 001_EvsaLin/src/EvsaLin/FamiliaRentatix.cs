/*
 * Maps rows of the families table to instances, writes them back, and lists families alone, by
 * text filter or by company stock, or lists a family's products. Descricao is the only writable
 * column and is sent only when non-empty. Gravar wraps saving in a delegate: it cleans the text
 * with Motor.RetirarCaracteresEspeciais and looks up a code for it, so Inserir updates a known
 * description and inserts a new one. The list queries return an empty DataTable when anything
 * throws, and Verificar returns false.
 */
using System;
using System.Collections.Generic;
using ObteTo.Utilidades;
using ObteTo.Business;
using static ObteTo.Business.Motor;

namespace EvsaLin {

    public class FamiliaRentatix {

        /// <summary>
        /// Table name from shared constants, used by Get, the writes and Gravar's code lookup.
        /// </summary>
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.Familias;

        public class Campos {

            public Campos() { }

            public static string Codigo = ObteTo.Definicoes.Constante.Campo.Codigo;
            public static string Descricao = ObteTo.Definicoes.Constante.Campo.Descricao;
        }

        public int Codigo { get; set; }
        public string Descricao { get; set; }

        public FamiliaRentatix() {}

        /// <summary>
        /// Only the code is set; call Get to load Descricao.
        /// </summary>
        public FamiliaRentatix(object Codigo) {
            this.Codigo = Codigo.GetNumero();
        }

        /// <summary>
        /// Same pattern as the other entity classes: fills Descricao and returns this, or a new
        /// empty instance for code 0, no row or any exception.
        /// </summary>
        public FamiliaRentatix Get() {
            try {

                if (Codigo == 0) return new FamiliaRentatix();

                System.Data.DataTable Consultar = Motor.BuscarTabela_com_Criterio(Tabela, ObteTo.Definicoes.Constante.Campo.Codigo + " =" + Codigo.ToString());
                if (Consultar.Rows.Count > 0) {

                    this.Descricao = Consultar.Rows[0][Campos.Descricao].ToString();

                    return this;

                } else {
                    return new FamiliaRentatix();
                }


            }catch (Exception) {
                return new FamiliaRentatix();
            }


        }

        /// <summary>
        /// Yields either no columns or just Descricao; GetValores mirrors it so the single column
        /// and value stay paired.
        /// </summary>
        private List<string> GetCampos() {

            List<string> Campos = new List<string>();

            try {                            
                
                if (!string.IsNullOrEmpty(this.Descricao)) Campos.Add(FamiliaRentatix.Campos.Descricao);

            }catch (Exception) {

            }

            return Campos;

        }

        private List<object> GetValores() {
            List<object> Valores = new List<object>();

            try {

                if (!string.IsNullOrEmpty(this.Descricao)) Valores.Add(this.Descricao);               

            }catch (Exception) {

            }

            return Valores;

        }

        /// <summary>
        /// Criando uma função para inserir a familia via função anonimna.
        /// </summary>
        public static Func<string, object> Gravar() {

            // A null or empty description returns false with an error text without touching the
            // database. Otherwise the result of Inserir is wrapped by Motor.RetornaPar together
            // with the success text.
            return (string Descricao) => {

                if (!string.IsNullOrEmpty(Descricao))
                {
                    FamiliaRentatix objeto = new FamiliaRentatix();
                    // The lookup uses the cleaned text so it searches for the same value that will
                    // be stored.
                    objeto.Codigo = (Motor.BuscarCodigoPelaDescricao(Tabela,Motor.RetirarCaracteresEspeciais(Descricao)));
                    objeto.Descricao = Motor.RetirarCaracteresEspeciais(Descricao);
                    bool Operacao = objeto.Inserir();
                    return Motor.RetornaPar(Operacao, "Dados inseridos com sucesso!");
                }
                else
                    return Motor.RetornaPar(false, "Erro ao inserir dados!");

            };

        }

        /// <summary>
        /// A positive Codigo goes straight to Actualizar, which skips the cleaning step. Returns
        /// false on any exception.
        /// </summary>
        public bool Inserir() {
            bool Operacao = false;
            if (this.Codigo > 0)
                return Actualizar();

            try {
                // Cleaning happens before GetCampos and GetValores, so the inserted value is the
                // cleaned one.
                this.Descricao = Motor.RetirarCaracteresEspeciais(Descricao);
                Operacao = Conexao.Insert(Tabela, GetCampos(), GetValores());
            } catch (Exception) {
                return false;
            }
            return Operacao;
        }

        public bool Actualizar() {
            bool Operacao = false;

            try {
                // Writes only Descricao, and only when it is non-empty; with an empty description
                // both lists are empty.
                Operacao = Conexao.Update(Tabela,GetCampos(), GetValores(), Codigo);
            }catch (Exception) {
                return false;
            }

            return Operacao;

        }


        /// <summary>
        /// Lists families with at least one product stocked in a warehouse of the current company.
        /// The grouping collapses the many product and stock rows per family into one row.
        /// </summary>
        public static System.Data.DataTable MostrarFamiliaEmpresa()
        {
            System.Data.DataTable Mostrar = new System.Data.DataTable();

            try
            {
                string Comando = "select Familias.Codigo, Familias.Descricao from Familias join produtos on produtos.codfamilia=Familias.codigo";
                Comando += " join stock on stock.codproduto = produtos.codigo join Armazem on armazem.codigo = stock.codarmazem where armazem.codempresa = " + Motor.Empresa.Codigo;
                Comando += " group by Familias.codigo, Familias.descricao";
                object objTabela = Conexao.Select(Comando);
                Mostrar = (System.Data.DataTable)objTabela;
            }
            catch (Exception)
            {

            }

            return Mostrar;
        }

        /// <summary>
        /// Listar familias pela descricao.
        /// </summary>
        public static System.Data.DataTable Mostrar(string descricao)
        {
            System.Data.DataTable Mostrar = new System.Data.DataTable();

            try
            {
                // A null filter becomes empty and matches every family. Backslashes and single
                // quotes are doubled before the text goes into the LIKE pattern, while % and _
                // still act as wildcards.
                string Comando = "select Familias.Codigo, Familias.Descricao from Familias where descricao like '%"+(descricao ?? "").Replace("\\", "\\\\").Replace("'", "''")+"%' ";
                Comando += " group by Familias.codigo, Familias.descricao";
                object objTabela = Conexao.Select(Comando);
                Mostrar = (System.Data.DataTable)objTabela;
            }
            catch (Exception)
            {

            }

            return Mostrar;
        }

        /// <summary>
        /// Mostrar Produtos de uma familia.
        /// </summary>
        public static System.Data.DataTable MostrarProdutosFamila(int CodFamilia)
        {
            System.Data.DataTable Mostrar = new System.Data.DataTable();

            try
            {
                // Returns every column of the products whose codfamilia equals the given code.
                string Comando = "SELECT*from produtos where codfamilia=" + CodFamilia.ToString();                
                object objTabela = Conexao.Select(Comando);
                Mostrar = (System.Data.DataTable)objTabela;
            }
            catch (Exception)
            {

            }

            return Mostrar;
        }

        /// <summary>
        /// Verificar se familia existe
        /// </summary>
        public static bool Verificar(String descricao, int Codigo=0)
        {
            System.Data.DataTable Verificar = new System.Data.DataTable();
            try
            {
                // True when a family with a different code has exactly this description. The
                // default code 0 checks against all families, and passing a family's own code
                // excludes it, as when renaming.
                String Comando = String.Format("select * from familias where Descricao = '{0}' and codigo != {1};", (descricao ?? "").Replace("\\", "\\\\").Replace("'", "''"),Codigo);
                object objTabela = Conexao.Select(Comando);
                Verificar = (System.Data.DataTable)objTabela;
                if (Verificar.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

    }
}
