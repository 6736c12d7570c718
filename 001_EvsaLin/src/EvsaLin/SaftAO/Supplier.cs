    /*
     * GerarSuppliers builds one Supplier per entity tied to closed documents in the close-date
     * range whose operation's MovFin is CREDITO or ISENTO. Each row becomes a Supplier with its
     * name, tax number and a billing address looked up in the Morada table. Unlike the sales and
     * tax generators, this one shows a failure in a message box and returns the suppliers already
     * built. Members carry no Order, so they serialize in alphabetical member order.
     */
    using ObteTo.Utilidades;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class Supplier
        {
            [DataMember]
            public string SupplierID = "ID único do fornec";
            [DataMember]
            public string AccountID = "Desconhecido";
            [DataMember]
            public string SupplierTaxID = "XX";
            [DataMember]
            public string CompanyName = "XX";
            [DataMember]
            public string Contact = "XX";
            [DataMember]
            public BillingAddress BillingAddress = new BillingAddress();
            [DataMember]
            public ShipFromAddress ShipFromAddress = new ShipFromAddress();
            [DataMember]
            public string Telephone = "XX";
            [DataMember]
            public string Fax = "XX";
            [DataMember]
            public string Email = "XX";
            [DataMember]
            public string Website = "XX";
            [DataMember]
            public int SelfBillingIndicator = 0;

            public static Supplier[] GerarSuppliers(DateTime inicio, DateTime fim)
            {
                List<Supplier> lista = new List<Supplier>();

                try
                {
                    string select = "select entidades.codigo, documentos.Nome, entidades.Contribuinte, count(Documentos.codigo) as Docs from movprodutos";
                    select += " join produtoentrada on produtoentrada.codigo = movprodutos.CodEntrada join documentos on documentos.codigo = produtoentrada.CodDocumento";
                    select += " join entidades on entidades.codigo = documentos.CodEntidade join operacoes on operacoes.codigo = documentos.CodOperacao";
                    // Dates here are formatted with SaftMotor.FormatData rather than GetDataMysql.
                    // Select is called without parameters, and the query has no company condition.
                    select += " where documentos.DataFecho between '" + SaftMotor.FormatData(inicio) + "' and '" + SaftMotor.FormatData(fim) + "' and (Operacoes.MovFin='CREDITO' OR Operacoes.MovFin='ISENTO') and Documentos.Estado = 'FECHADO'";
                    // GROUP BY entity code yields one row per entity.
                    select += " GROUP BY entidades.codigo ORDER BY documentos.DataFecho desc";
                    DataTable tabela = ObteTo.Business.Motor.Conexao.Select(select);
                    for (int i = 0; i < tabela.Rows.Count; i++)
                    {
                        Supplier supplier = new Supplier();
                        supplier.CompanyName = tabela.Rows[i]["nome"].ToString();
                        supplier.Contact = tabela.Rows[i]["nome"].ToString();
                        // SupplierID starts as the tax number but is replaced by the entity code
                        // further down; the later Contact and SupplierTaxID assignments write the
                        // same values again.
                        supplier.SupplierID = tabela.Rows[i]["Contribuinte"].ToString();
                        supplier.SupplierTaxID = tabela.Rows[i]["Contribuinte"].ToString();
                        // Only the first Morada row of the entity is used; when there is none, the
                        // default BillingAddress stays.
                        DataTable ta = ObteTo.Business.Motor.BuscarTabela_com_Criterio("Morada", "CodEntidade=" + Conversor.GetNumero(tabela.Rows[i]["codigo"].ToString() ?? "").ToString());
                        if (ta.Rows.Count > 0)
                        {
                            supplier.BillingAddress = new BillingAddress(ta.Rows[0]["DescricaoMorada"].ToString());
                        }
                        // City is always set to the working company's Provincia, whether or not an
                        // address row was found.
                        supplier.BillingAddress.City = ObteTo.Business.Motor.Empresa.Provincia;
                        supplier.SupplierID = tabela.Rows[i]["codigo"].ToString();
                        supplier.Contact = tabela.Rows[i]["nome"].ToString();
                        supplier.SupplierTaxID = tabela.Rows[i]["Contribuinte"].ToString();
                        if (string.IsNullOrEmpty(supplier.SupplierTaxID))
                        {
                            supplier.SupplierTaxID = ObteTo.Business.Motor.NifGenerico;
                        }
                        lista.Add(supplier);
                    }


                }
                catch (Exception ex)
                {
                    // The error is shown instead of rethrown, so the method returns whatever
                    // suppliers were collected before the failure, possibly none.
                    MessageBox.Show("Erro ao gerar fornecedores " + ex);
                }
                return lista.ToArray();
            }
        }
    }
