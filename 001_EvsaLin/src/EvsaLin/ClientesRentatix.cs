/*
 * Loads, inserts and updates a client record tied to an entity row through the static Motor
 * database layer, and lists clients as a DataTable. Get reads the table row by Codigo and copies
 * the entity code into Entidade, optionally loading it further. Inserir and Actualizar build
 * matching column and value lists from GetCampos and GetValores. Most failures show a message box
 * or are swallowed, and the method returns an empty instance, 0 or an empty table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Comunicacao;
using ObteTo.Business;
using ObteTo.Utilidades;
using EntidadeRentatix= Comunicacao.EntidadeRentatix;
using ObteTo.Definicoes;
using Constante= ObteTo.Definicoes.Constante;

namespace EvsaLin
{
    public class ClientesRentatix
    {
        public static string Tabela = Constante.Tabela.cliente;
        public int Codigo { get; set; }
        public EntidadeRentatix Entidade = new EntidadeRentatix();

        public ClientesRentatix()
        {
            
        }
        public ClientesRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// When Codigo is 0 or no row matches, a fresh empty instance is returned instead of this;
        /// ciclos above 0 also asks Entidade to load itself with the same count.
        /// </summary>
        public ClientesRentatix Get(int ciclos)
        {
            try
                {
                    if (Codigo == 0) return new ClientesRentatix();
                    DataTable Tabela = Motor.BuscarTabela_com_Criterio(ClientesRentatix.Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                    if (Tabela.Rows.Count > 0)
                    {
                        // The code is read from the column named by Campos.Codigo, the entity-code
                        // column, not from the client's own code column.
                        Entidade.Codigo = Conversor.GetNumero(Tabela.Rows[0][Campos.Codigo].ToString());
                        if (ciclos > 0)
                        {
                            Entidade.Get(ciclos);
                        }
                    }
                    else { return new ClientesRentatix(); }
                    return this;
                }
                catch (Exception x)
                {
                    MessageBox.Show("erro ao carregar funcionario " + x);
                    return new ClientesRentatix();
                }
        }

        /// <summary>
        /// GetCampos and GetValores must stay in step, since the insert and update pair columns
        /// with values by position; both are empty while Codigo is 0 or negative.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                if (Codigo > 0)
                    Campos.Add(ClientesRentatix.Campos.Codigo);
            }
            catch (Exception) { }
            return Campos;
        }
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (Codigo > 0)
                    Valores.Add(Codigo);

              
            }
            catch (Exception) { }
            return Valores;
        }

        public class Campos
        {
            public static string Codigo = Constante.Campo.CodEntidade;
        }


        public static DataTable GetContratos(int Codigo)
        {
            DataTable v = new DataTable();
            try
            {

                string sql = "";
                object valor = Motor.Conexao.Select(sql);
                v = (DataTable)valor;
                return v;
            }
            catch (Exception) { }
            return v;
        }


        /// <summary>
        /// The returned number becomes the new Codigo; on an exception 0 is returned and Codigo
        /// keeps its old value.
        /// </summary>
        public int Inserir()
        {
            int Inserido = 0;
            try
            {
                Inserido = Conversor.GetNumero(Motor.Conexao.Insert(ClientesRentatix.Tabela, GetCampos(), GetValores()));
                this.Codigo = Inserido;                

            }
            catch (Exception x)
            {
                MessageBox.Show("erro " + x.Message);
                return 0;
            }
            return Inserido;
        }


        /// <summary>
        /// On success the method returns the record's Codigo, not the row count: if the update
        /// reports 1 row for Codigo 42, it returns 42.
        /// </summary>
        public int Actualizar()
        {
            int Actualizado = 0;
            try
            {
                Actualizado = Conversor.GetNumero(Motor.Conexao.Update(ClientesRentatix.Tabela, GetCampos(), GetValores(), Codigo));
                if (Actualizado > 0)
                {
                    Actualizado = this.Codigo;
                }
            }
            catch (Exception) { return 0;  }
            return Actualizado;
        }

        public static DataTable GetListaClientes(string nome, object tipo)
        {
            DataTable listac = new DataTable();

            try
            {
                // Backslashes are doubled and single quotes doubled before the name goes into the
                // SQL text, so O'Neil becomes O''Neil; a null name gives a null filter, which
                // string.Format writes as empty, leaving like '%%'.
                string filtro = nome?.Replace("\\", "\\\\").Replace("'", "''");
                string sql = "select entidades.Codigo, Entidades.Nome, entidades.Contribuinte, tipoentidades.Descricao as Tipo from Entidades";
                sql += string.Format(@" join tipoentidades on tipoentidades.Codigo=entidades.CodTipoEntidade  where entidades.status=1 and (entidades.CodEmpresa = {0} or entidades.CodEmpresa is null) and (entidades.nome like '%{1}%' or entidades.Contribuinte like '%{2}%') and entidades.Codigo > 3 ", Motor.Empresa.Codigo, filtro, filtro);
                // A tipo of "-1" skips the type filter; other values are shifted by one, so tipo 2
                // selects CodTipoEntidade 3.
                if (tipo.ToString() != "-1")
                {
                    sql += string.Format(@" and entidades.CodTipoEntidade = {0} ;",Conversor.GetNumero(tipo) + 1);
                }
                object valor = Motor.Conexao.Select(sql);
                listac = (DataTable)valor;
                return listac;
                
            }
            catch (Exception) { }
            return listac;

        }
    }
}
