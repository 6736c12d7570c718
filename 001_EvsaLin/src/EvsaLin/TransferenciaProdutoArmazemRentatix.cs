/*
 * Maps rows of the product warehouse transfer table onto TransferenciaProdutoArmazemRentatix
 * objects. Each object holds a description, a quantity, and references to a document, a stock
 * entry, an origin and a destination warehouse, and a product unit. Get loads a row by Codigo and,
 * when its ciclo argument is positive, calls Get on each referenced object as well. Inserir routes
 * to Actualizar when Codigo is already set and to Conexao.Insert otherwise; both use the column
 * and value lists that GetCampos and GetValores build in step. Eliminar deletes by Codigo, and
 * BuscarTransferencia lists the transfers of one document together with their unit description.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvsaLin
{
    public class TransferenciaProdutoArmazemRentatix
    {
        #region Modelo
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// The referenced objects are created together with the transfer, so after construction
        /// they are not null and Get can set their Codigo directly.
        /// </summary>
        public DocumentoRentatix Documento = new DocumentoRentatix();
        public StockEntradaRentatix Entrada = new StockEntradaRentatix();
        public ArmazemRentatix ArmazemOrigem = new ArmazemRentatix();
        public ArmazemRentatix ArmazemDestino = new ArmazemRentatix();
        public ProdutoUnidadeRentatix ProdutoUnidade = new ProdutoUnidadeRentatix();
        public double Qtdade { get; set; }
        #endregion


        #region Constructor

        public TransferenciaProdutoArmazemRentatix()
        {

        }

        /// <summary>
        /// Only sets Codigo through Conversor.GetNumero; call Get to load the rest.
        /// </summary>
        public TransferenciaProdutoArmazemRentatix(object Codigo)
        {
            this.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Codigo);
        }

        #endregion

        #region metodos
        public static string Tabela = ObteTo.Definicoes.Constante.Tabela.TransferenciaProdutoArmazem;

        public class Campos
        {
            public Campos()
            {
            }

            public static string Codigo = ObteTo.Definicoes.Constante.Campo.Codigo;
            public static string Descricao = ObteTo.Definicoes.Constante.Campo.Descricao;
            public static string CodEntrada = ObteTo.Definicoes.Constante.Campo.CodEntrada;
            public static string CodArmazemOrigem = ObteTo.Definicoes.Constante.Campo.CodArmazemOrigem;
            public static string CodArmazemDestino = ObteTo.Definicoes.Constante.Campo.CodArmazemDestino;
            public static string CodProdutoUnidade = ObteTo.Definicoes.Constante.Campo.CodProdutoUnidade;
            public static string CodDocumento = ObteTo.Definicoes.Constante.Campo.CodDocumento;
            public static string Qtdade = ObteTo.Definicoes.Constante.Campo.Qtdade;
        }

        /// <summary>
        /// A ciclo of 0 or less stops after the transfer's own columns, leaving each reference with
        /// only its Codigo. A positive ciclo calls each reference's Get and passes ciclo on to the
        /// document, the entry and the product unit. Returns this on success. Returns a new empty
        /// instance with Codigo 0 when Codigo is 0, when no row matches, or when anything throws,
        /// including a failing call to a reference's Get.
        /// </summary>
        public TransferenciaProdutoArmazemRentatix Get(int ciclo)
        {
            try
            {
                if (Codigo == 0)
                    return new TransferenciaProdutoArmazemRentatix();

                // The local DataTable named Tabela hides the static table name, so the static
                // field is reached through the class name.
                System.Data.DataTable Tabela = ObteTo.Business.Motor.BuscarTabela_com_Criterio(TransferenciaProdutoArmazemRentatix.Tabela, ObteTo.Definicoes.Constante.Campo.Codigo + " =" + Codigo.ToString());

                if (Tabela.Rows.Count > 0)
                {
                    Descricao = Tabela.Rows[0][Campos.Descricao].ToString();
                    // The reference codes are converted from their string form, while Qtdade is
                    // passed to GetDouble as the raw cell.
                    Documento.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Tabela.Rows[0][Campos.CodDocumento].ToString());
                    Entrada.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Tabela.Rows[0][Campos.CodEntrada].ToString());
                    ArmazemOrigem.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Tabela.Rows[0][Campos.CodArmazemOrigem].ToString());
                    ArmazemDestino.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Tabela.Rows[0][Campos.CodArmazemDestino].ToString());
                    ProdutoUnidade.Codigo = ObteTo.Utilidades.Conversor.GetNumero(Tabela.Rows[0][Campos.CodProdutoUnidade].ToString());
                    Qtdade = ObteTo.Utilidades.Conversor.GetDouble(Tabela.Rows[0][Campos.Qtdade]);
                }
                else
                {
                    return new TransferenciaProdutoArmazemRentatix();
                }

                if (ciclo > 0)
                {
                    // The return values of these Get calls are discarded, so only what they set on
                    // the existing referenced instances remains.
                    Documento.Get(ciclo);
                    Entrada.Get(ciclo);
                    ArmazemOrigem.Get();
                    ArmazemDestino.Get();
                    ProdutoUnidade.Get(ciclo);
                }
                else
                {
                    return this;
                }


                return this;
            }
            catch (Exception)
            {
                return new TransferenciaProdutoArmazemRentatix();
            }
        }

        /// <summary>
        /// A column is added only for a non-empty Descricao, a reference code above 0, or a Qtdade
        /// above 0; anything else is left out. Example: an empty Descricao, Documento.Codigo 5,
        /// ArmazemOrigem.Codigo 3 and Qtdade 2.5 give the columns CodDocumento, CodArmazemOrigem
        /// and Qtdade. From GetValores, the matching values are 5, 3 and 2.5.
        /// </summary>
        private System.Collections.Generic.List<string> GetCampos()
        {

            System.Collections.Generic.List<string> lst_Campos = new System.Collections.Generic.List<string>();

            try
            {
                if (!string.IsNullOrEmpty(this.Descricao))
                {
                    lst_Campos.Add(Campos.Descricao);
                }
                if (Documento.Codigo > 0)
                {
                    lst_Campos.Add(Campos.CodDocumento);
                }
                if (Entrada.Codigo > 0)
                {
                    lst_Campos.Add(Campos.CodEntrada);
                }
                if (ArmazemOrigem.Codigo > 0)
                {
                    lst_Campos.Add(Campos.CodArmazemOrigem);
                }
                if (ArmazemDestino.Codigo > 0)
                {
                    lst_Campos.Add(Campos.CodArmazemDestino);
                }
                if (ProdutoUnidade.Codigo > 0)
                {
                    lst_Campos.Add(Campos.CodProdutoUnidade);
                }
                if (this.Qtdade > 0)
                {
                    lst_Campos.Add(Campos.Qtdade);
                }
            }
            catch (Exception)
            {
            }
            return lst_Campos;
        }

        /// <summary>
        /// Must test the same conditions in the same order as GetCampos, so that each value lines
        /// up with its column.
        /// </summary>
        private System.Collections.Generic.List<object> GetValores()
        {

            System.Collections.Generic.List<object> lstDados = new System.Collections.Generic.List<object>();

            try
            {
                if (!string.IsNullOrEmpty(this.Descricao))
                {
                    lstDados.Add(Descricao);
                }
                if (Documento.Codigo > 0)
                {
                    lstDados.Add(Documento.Codigo);
                }
                if (Entrada.Codigo > 0)
                {
                    lstDados.Add(Entrada.Codigo);
                }
                if (ArmazemOrigem.Codigo > 0)
                {
                    lstDados.Add(ArmazemOrigem.Codigo);
                }
                if (ArmazemDestino.Codigo > 0)
                {
                    lstDados.Add(ArmazemDestino.Codigo);
                }
                if (ProdutoUnidade.Codigo > 0)
                {
                    lstDados.Add(ProdutoUnidade.Codigo);
                }
                if (this.Qtdade > 0)
                {
                    lstDados.Add(Qtdade);
                }
            }
            catch (Exception)
            {

            }


            return lstDados;
        }

        /// <summary>
        /// A Codigo above 0 is taken to mean the row already exists, so the call becomes an update;
        /// otherwise a new row is inserted. Returns false on an exception.
        /// </summary>
        public bool Inserir()
        {
            bool result = false;


            if (this.Codigo > 0)
            {
                return this.Actualizar();
            }
            else
            {
                try
                {
                    result = ObteTo.Business.Motor.Conexao.Insert(Tabela, GetCampos(), this.GetValores());
                    return result;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Passes Codigo to Update as the row key. Because GetCampos skips empty and zero values,
        /// those fields are left out of the Update call instead of being written.
        /// </summary>
        public bool Actualizar()
        {
            bool result = false;

            try
            {

                result = ObteTo.Business.Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), this.Codigo);
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes by Codigo; with Codigo 0 the criterion becomes codigo = 0. Returns false on an
        /// exception.
        /// </summary>
        public bool Eliminar()
        {
            bool result = false;
            try
            {
                result = ObteTo.Business.Motor.Conexao.Delete(Tabela, Campos.Codigo + " = " + this.Codigo.ToString());
                return result;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns every transfer of document CodDocumento with its code, description and quantity,
        /// plus the description of the unit reached through produtounidade.codunidade. The inner
        /// joins drop any transfer whose product unit or unit has no matching row. On any error,
        /// including a failed cast of the Select result, an empty table is returned.
        /// </summary>
        public static System.Data.DataTable BuscarTransferencia(int CodDocumento)
        {
            System.Data.DataTable DtDados = new System.Data.DataTable();
            try
            {
                string Query = "select TransferenciaProdutoArmazem.codigo, TransferenciaProdutoArmazem.Descricao, TransferenciaProdutoArmazem.Qtdade, unidades.descricao from TransferenciaProdutoArmazem";
                Query += " join produtounidade on produtounidade.codigo=TransferenciaProdutoArmazem.codprodutounidade join unidades on unidades.codigo=produtounidade.codunidade where coddocumento=" + CodDocumento.ToString() + "";
                object obj = ObteTo.Business.Motor.Conexao.Select(Query);
                DtDados = (DataTable)obj;
            }
            catch (Exception)
            {
            }
            return DtDados;
        }

        #endregion
    }
}
