/*
 * Links one document to its debit note in a single table row, and loads both sides as full
 * DocumentoRentatix objects. A row can be found by its own Codigo (Get), by the document's code
 * (GetPorDocumento) or by the debit note's code (GetPorNotaDebito). Each lookup fills in the
 * missing keys from the row and then loads both sides. Inserir writes only the two side codes,
 * using the parallel column and value lists that GetCampos and GetValores build.
 */
using EvsaLin;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
namespace ObteTo.Business
{
    /// <summary>
    /// Link row between a document and its debit note; both sides are loaded as full
    /// DocumentoRentatix objects.
    /// </summary>
    public class DocumentoNotaDebitoRentatix
    {
        public static string Tabela = Constante.Tabela.DocumentoNotaDebito;
        public int Codigo { get; set; }
        /// <summary>
        /// Both sides start as empty objects, so the lookups can set Codigo on them without null
        /// checks. Before calling GetPorDocumento or GetPorNotaDebito, the caller sets Codigo on
        /// the matching side.
        /// </summary>
        public DocumentoRentatix Documento = new DocumentoRentatix();
        public DocumentoRentatix NotaDebito = new DocumentoRentatix();

        public class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string CodDocumento = Constante.Campo.CodDocumento;
            public static string CodNotaDebito = Constante.Campo.CodNotaDebito;
        }
        public DocumentoNotaDebitoRentatix()
        {

        }
        public DocumentoNotaDebitoRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Returns this filled object when a row matches. It returns a fresh empty instance when
        /// Codigo is 0, when no row exists or when anything throws, so callers must use the
        /// returned value. After a failure partway through, this instance may already hold partly
        /// loaded codes.
        /// </summary>
        public DocumentoNotaDebitoRentatix Get()
        {
            try
            {
                if (Codigo == 0) return new DocumentoNotaDebitoRentatix();
                DataTable Tab = Motor.BuscarTabela_com_Criterio(DocumentoNotaDebitoRentatix.Tabela, Constante.Campo.Codigo + " =" + Codigo.ToString());
                // Only the first matching row is read.
                if (Tab.Rows.Count <= 0) return new DocumentoNotaDebitoRentatix();
                Documento.Codigo = Conversor.GetNumero(Tab.Rows[0][DocumentoNotaDebitoRentatix.Campos.CodDocumento].ToString());
                NotaDebito.Codigo = Conversor.GetNumero(Tab.Rows[0][DocumentoNotaDebitoRentatix.Campos.CodNotaDebito].ToString());
                // Both sides are fully reloaded after their codes are set, which replaces any
                // other fields the caller had put on them.
                Documento.Get(2);
                NotaDebito.Get(2);
                return this;
            }
            catch (Exception )
            {

                return new DocumentoNotaDebitoRentatix();
            }
        }
        /// <summary>
        /// Same contract as Get, but keyed on Documento.Codigo. It fills this row's Codigo and the
        /// debit note's code from the first match.
        /// </summary>
        public DocumentoNotaDebitoRentatix GetPorDocumento()
        {
            try
            {
                if (Documento.Codigo == 0) return new DocumentoNotaDebitoRentatix();
                DataTable Tab = Motor.BuscarTabela_com_Criterio(DocumentoNotaDebitoRentatix.Tabela, Constante.Campo.CodDocumento + " =" + Documento.Codigo.ToString());
                if (Tab.Rows.Count <= 0) return new DocumentoNotaDebitoRentatix();
                Codigo = Conversor.GetNumero(Tab.Rows[0][DocumentoNotaDebitoRentatix.Campos.Codigo].ToString());
                NotaDebito.Codigo = Conversor.GetNumero(Tab.Rows[0][DocumentoNotaDebitoRentatix.Campos.CodNotaDebito].ToString());
                Documento.Get(2);
                NotaDebito.Get(2);
                return this;
            }
            catch (Exception )
            {

                return new DocumentoNotaDebitoRentatix();
            }
        }
        /// <summary>
        /// Mirror of GetPorDocumento, keyed on NotaDebito.Codigo.
        /// </summary>
        public DocumentoNotaDebitoRentatix GetPorNotaDebito()
        {
            try
            {
                if (NotaDebito.Codigo == 0) return new DocumentoNotaDebitoRentatix();
                DataTable Tab = Motor.BuscarTabela_com_Criterio(DocumentoNotaDebitoRentatix.Tabela, DocumentoNotaDebitoRentatix.Campos.CodNotaDebito + " =" + NotaDebito.Codigo.ToString());
                if (Tab.Rows.Count <= 0) return new DocumentoNotaDebitoRentatix();
                Codigo = Conversor.GetNumero(Tab.Rows[0][DocumentoNotaDebitoRentatix.Campos.Codigo].ToString());
                Documento.Codigo = Conversor.GetNumero(Tab.Rows[0][DocumentoNotaDebitoRentatix.Campos.CodDocumento].ToString());
                Documento.Get(2);
                NotaDebito.Get(2);
                return this;
            }
            catch (Exception )
            {

                return new DocumentoNotaDebitoRentatix();
            }
        }
        /// <summary>
        /// Columns and values come from two methods that must apply the same conditions in the same
        /// order, so that each value lines up with its column. For example, Documento.Codigo 5 and
        /// NotaDebito.Codigo 0 give columns [CodDocumento] and values [5]. Codigo is never listed.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> lista = new List<string>();
            try
            {
                if (Documento.Codigo > 0) lista.Add(DocumentoNotaDebitoRentatix.Campos.CodDocumento);
                if (NotaDebito.Codigo > 0) lista.Add(DocumentoNotaDebitoRentatix.Campos.CodNotaDebito);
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
                if (Documento.Codigo > 0) lista.Add(Documento.Codigo);
                if (NotaDebito.Codigo > 0) lista.Add(NotaDebito.Codigo);
            }
            catch (Exception )
            {

            }
            return lista;
        }
        /// <summary>
        /// Returns the result of Motor.Conexao.Insert, or false if it throws. A side whose code is
        /// 0 is left out of the insert rather than written as 0.
        /// </summary>
        public bool Inserir()
        {
            bool existe = false;
            try
            {
                existe = Motor.Conexao.Insert(DocumentoNotaDebitoRentatix.Tabela, GetCampos(), GetValores());
            }
            catch (Exception )
            {
                return false;
            }
            return existe;
        }
    }
}
