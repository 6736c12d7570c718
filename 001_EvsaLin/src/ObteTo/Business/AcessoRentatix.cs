/*
 * Keeps a tree of named access entries per module in one database table and checks a user's rights
 * against it. Each row holds a code, a description, the code of its parent (0 for a top-level
 * entry) and a module code. Reads turn rows into AcessoRentatix objects, and writes go through two
 * parallel lists of column names and values. Gravar finds or creates one entry by module, parent
 * and description, and GravarAcessos chains it to seed a whole tree for the current module, parent
 * before child, since each child needs its parent's code. The TemAcesso family resolves a parent
 * description and a description to a row and hands that row's code to
 * PerfilAcessoRentatix.TemPerfilAcesso, reading the connection, current module and logged-in user
 * from Motor's static members.
 */
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;

namespace ObteTo.Business
{
    /// <summary>
    /// An instance stands for one row. One built by the parameterless constructor, with Codigo 0
    /// and Parente 0, is what the lookups return when no row is found or a query fails, so a Codigo
    /// of 0 is the only sign of a miss.
    /// </summary>
    public class AcessoRentatix
    {
        /// <summary>
        /// Row key. It stays 0 until the object is loaded from a row or Inserir stores the code the
        /// database hands back. Actualizar uses it to pick the row to update, and it is never
        /// written as a column.
        /// </summary>
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Code of the parent entry. A value of 0 marks a top-level entry, which is how
        /// GetListaPrincipais and the Parente != 0 filters below tell the levels apart.
        /// </summary>
        public int Parente { get; set; }
        /// <summary>
        /// Created up front so that constructors and readers can set Modulo.Codigo straight away.
        /// Only its Codigo is used in this class, as the row's module column.
        /// </summary>
        public EvsaLin.ModuloRentatix Modulo = new EvsaLin.ModuloRentatix();
        /// <summary>
        /// Table name used by every query and write in this class. It is a plain static field, so
        /// assigning it redirects all of them at once.
        /// </summary>
        public static string Tabela = Constante.Tabela.Acessos;

        /// <summary>
        /// Column names for the access table, all static, so no instance is needed to reach them.
        /// GetCampos names its local list Campos, which hides this class inside that method, hence
        /// the full AcessoRentatix.Campos prefix there.
        /// </summary>
        public class Campos
        {
            public Campos()
            {
            }
            public static string Codigo = Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
           public static string CodModulo = Constante.Campo.CodModulo;
           public static string Parente = Constante.Campo.Parente;
        }

        public AcessoRentatix() { }

        /// <summary>
        /// Takes the code as a raw object, such as a DataRow cell, and turns it into a number
        /// through Conversor.GetNumero, the same conversion used for every numeric column read in
        /// this class.
        /// </summary>
        public AcessoRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Builds an unsaved entry for Gravar and Inserir; Codigo stays 0 until Inserir succeeds.
        /// </summary>
        public AcessoRentatix(int CodModulo,int Parente,string Descricao)
        {
            this.Modulo.Codigo = CodModulo;
            this.Parente = Parente;
            this.Descricao = Descricao;
        }

        /// <summary>
        /// Criterio is passed through as given to Motor.BuscarTabela_com_Criterio, and the callers
        /// in this class put whole conditions in it, some ending in an order by clause. Only the
        /// first row is turned into an object, so with several matches the result depends on the
        /// row order of the query.
        /// </summary>
        public static AcessoRentatix Get(string Criterio)
        {
            try
            {
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, Criterio);
                // No row and a failed query both give an empty instance with Codigo 0, so a caller
                // cannot tell the two cases apart.
                if (Dt.Rows.Count == 0)
                    return new AcessoRentatix();
                // Columns are read by name through Campos, so the column order of the result does
                // not matter here, unlike the Rows[0][0] reads in GetParente and the TemAcesso
                // checks.
                AcessoRentatix Acesso = new AcessoRentatix(Conversor.GetNumero(Dt.Rows[0][Campos.Codigo]));
                Acesso.Descricao = Dt.Rows[0][Campos.Descricao].ToString();
                Acesso.Modulo.Codigo = Conversor.GetNumero(Dt.Rows[0][Campos.CodModulo]);
                Acesso.Parente = Conversor.GetNumero(Dt.Rows[0][Campos.Parente]);
                return Acesso;
            }
            catch (Exception)
            {
                return new AcessoRentatix();
            }
        }
        /// <summary>
        /// Lists the top-level entries (Parente 0) of one module, sorted by description. The only
        /// concatenated value is the int module code, so nothing here needs escaping. Any failure
        /// yields an empty array rather than null.
        /// </summary>
        public static AcessoRentatix[] GetListaPrincipais(int CodModulo)
        {
            try
            {
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, "Parente=0 and CodModulo = " + CodModulo.ToString() + " order by Descricao asc");
                AcessoRentatix[] Acesso = new AcessoRentatix[Dt.Rows.Count];
                for (int i = 0; i < Acesso.Length; i++)
                {
                    // The raw code cell goes to the object constructor, which converts it; the
                    // other numeric cells are converted here.
                    Acesso[i] = new AcessoRentatix(Dt.Rows[i][Campos.Codigo]);
                    Acesso[i].Descricao = Dt.Rows[i][Campos.Descricao].ToString();
                    Acesso[i].Modulo.Codigo = Conversor.GetNumero(Dt.Rows[i][Campos.CodModulo]);
                    Acesso[i].Parente = Conversor.GetNumero(Dt.Rows[i][Campos.Parente]);
                }
                return Acesso;
            }
            catch (Exception)
            {
                return new AcessoRentatix[0];
            }
        }

        /// <summary>
        /// Lists the direct children of one entry, sorted by description. Unlike GetListaPrincipais
        /// it filters on Parente alone, with no module condition, so a Parente of 0 returns the
        /// top-level entries of every module.
        /// </summary>
        public static AcessoRentatix[] GetByParente(int Parente)
        {
            try
            {
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, "Parente =" + Parente.ToString() + " order by Descricao asc");
                AcessoRentatix[] Acesso = new AcessoRentatix[Dt.Rows.Count];
                for (int i = 0; i < Acesso.Length; i++)
                {
                    Acesso[i] = new AcessoRentatix(Dt.Rows[i][Campos.Codigo]);
                    Acesso[i].Descricao = Dt.Rows[i][Campos.Descricao].ToString();
                    Acesso[i].Modulo.Codigo = Conversor.GetNumero(Dt.Rows[i][Campos.CodModulo]);
                    Acesso[i].Parente = Conversor.GetNumero(Dt.Rows[i][Campos.Parente]);
                }
                return Acesso;
            }
            catch (Exception)
            {
                return new AcessoRentatix[0];
            }
        }

        /// <summary>
        /// Builds the column-name half of a write; GetValores builds the value half. Both use the
        /// same three tests in the same order, and the two lists are paired by position, so a
        /// change to one must be made to the other as well. Codigo is never included.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> Campos = new List<string>();
            try
            {
                // A null or empty description leaves the column out of the write rather than
                // writing an empty value.
                if (!String.IsNullOrEmpty(this.Descricao))
                    Campos.Add(AcessoRentatix.Campos.Descricao);
                if (Modulo.Codigo > 0)
                    Campos.Add(AcessoRentatix.Campos.CodModulo);
                // Parente is an int that defaults to 0, so it is written for every entry unless it
                // is set negative. A top-level entry therefore gets an explicit 0.
                if (Parente >= 0)
                    Campos.Add(AcessoRentatix.Campos.Parente);
            }
            catch (Exception) { }
            return Campos;
        }

        /// <summary>
        /// Example: Descricao "RECIBO", Modulo.Codigo 3 and Parente 0 give the Descricao, CodModulo
        /// and Parente columns paired with "RECIBO", 3 and 0. With Descricao null and Modulo.Codigo
        /// 0, only the Parente column and its value remain.
        /// </summary>
        private List<object> GetValores()
        {
            List<object> Valores = new List<object>();
            try
            {
                if (!String.IsNullOrEmpty(this.Descricao))
                    Valores.Add(this.Descricao);
                if (Modulo.Codigo > 0)
                    Valores.Add(this.Modulo.Codigo);
                if (Parente >= 0)
                    Valores.Add(this.Parente);
            }
            catch (Exception) { }
            return Valores;
        }

        /// <summary>
        /// Inserts the row built from GetCampos and GetValores and returns the code that
        /// Motor.Conexao.InsertGetCodigo gives back, converted to a number. On success that code is
        /// also stored in Codigo. On any exception it returns 0 and leaves Codigo as it was.
        /// </summary>
        public int Inserir()
        {
            int Codigo = 0;
            try
            {
                Codigo = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(AcessoRentatix.Tabela,
                 this.GetCampos(),
                 this.GetValores()));
                this.Codigo = Codigo;
            }
            catch (Exception) { return 0; }
            return Codigo;
        }

        /// <summary>
        /// Updates the row whose key is Codigo, using only the columns GetCampos picks, so a
        /// skipped field such as an empty description is not named in the update. Returns what
        /// Motor.Conexao.Update reports, or false on any exception.
        /// </summary>
        public bool Actualizar()
        {
            bool Result = false;
            try
            {
                Result = Motor.Conexao.Update(AcessoRentatix.Tabela,
                  this.GetCampos(),
                  this.GetValores(),
                  this.Codigo);
            }
            catch (Exception) { return false; }
            return Result;
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a quoted SQL literal, and turns
        /// null into an empty string; for example, A'B becomes A''B. Percent and underscore are
        /// left as they are, so inside a LIKE they still act as wildcards.
        /// </summary>
        private static string EscaparTexto(string Texto)
        {
            return (Texto ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Find-or-create for one entry. It looks for a row with the same parent, description and
        /// module, inserts one only if none exists, and returns the entry with its code. Because an
        /// existing row is reused, running the seeding methods again does not duplicate entries.
        /// The returned Codigo is what callers pass as the parent of the next level.
        /// </summary>
        public static AcessoRentatix Gravar(int CodModulo, int Parente, string Descricao)
        {
            try
            {
                // With no wildcards added, LIKE compares the whole description under the
                // database's collation. The two ints need no escaping.
                string Criterio = "Parente = " + Parente.ToString() + " and Descricao like '" + EscaparTexto(Descricao) + "' and CodModulo = " + CodModulo.ToString();
                AcessoRentatix Aux = new AcessoRentatix(CodModulo, Parente, Descricao);
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, Criterio);
                if (Dt.Rows.Count == 0)
                {
                    int Codigo = Aux.Inserir();
                    // A successful insert has already set Aux.Codigo, so Aux is returned as is,
                    // without rereading it.
                    if (Codigo > 0)
                        return Aux;
                }
                // Reached when the row already existed or the insert returned 0. Rereading with
                // the same criterion returns the first match, or an empty instance with Codigo 0
                // if there is still none.
                return Get(Criterio);
            }
            catch (Exception) { return new AcessoRentatix(); }
        }

        /// <summary>
        /// Resolves a description to the code of the first matching entry in the current module, at
        /// any level. Returns 0 when nothing matches or the query fails. ARMAZEM, VISUALIZAR and
        /// DOCUMENTOS each occur twice in both trees below, and no order by is given, so for those
        /// the row picked depends on the result order.
        /// </summary>
        public static int GetParente(string Descricao)
        {
            int Codigo = 0;
            try
            {
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, Campos.Descricao + " like '" + EscaparTexto(Descricao) + "' and codModulo=" + Motor.Modulo.ToString());

                if (Dt.Rows.Count > 0)
                {
                    // Column 0 of the first row is taken as the code, so this depends on the code
                    // being the first column of the result, unlike Get, which reads by name.
                    Codigo = Conversor.GetNumero(Dt.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return Codigo;
        }

        /// <summary>
        /// Checks the logged-in user's right to the entry named Descricao under the parent named
        /// _Parente in the current module. If there is no user the answer is false, and profile 1
        /// gets true without any lookup. Otherwise the entry's code goes to
        /// PerfilAcessoRentatix.TemPerfilAcesso. A missing entry or any exception gives false.
        /// </summary>
        public static bool TemAcesso(string _Parente, string Descricao)
        {
            try
            {
                // A UtilizadorCodigo of 0 or less is read as no logged-in user and denies
                // everything. Profile code 1 is granted every entry, even one that was never
                // seeded.
                if (Motor.UtilizadorCodigo <= 0)
                    return false;
                else if (Conversor.GetNumero(Motor.UtizadorCodPerfil) == 1)
                    return true;

                // The parent is turned into a code first. If _Parente matches nothing, GetParente
                // returns 0 and this becomes a search among top-level entries. For example, an
                // unknown parent name with DOCUMENTOS matches the top-level DOCUMENTOS row, not
                // the one under RELATORIOS.
                string Crit = Campos.Descricao + " like '" + EscaparTexto(Descricao) + "' and " + Campos.CodModulo + " = " + Motor.Modulo.ToString() + " and " + Campos.Parente + " = " + GetParente(_Parente).ToString();
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, Crit);

                if (Dt.Rows.Count > 0)
                {
                    // Only the first matching row is checked, and its code is read from column 0.
                    return PerfilAcessoRentatix.TemPerfilAcesso(Conversor.GetNumero(Dt.Rows[0][0]));
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Makes the same checks as TemAcesso, but resolves the parent with GetParenteFin, which
        /// skips top-level entries. This matters when the parent's description also matches a
        /// top-level entry; FINANÇAS, for example, is both a top-level entry and a child of
        /// DEFINICOES.
        /// </summary>
        public static bool TemAcessoCadFin(string _Parente, string Descricao)
        {
            try
            {
                if (Motor.UtilizadorCodigo <= 0)
                    return false;
                else if (Conversor.GetNumero(Motor.UtizadorCodPerfil) == 1)
                    return true;

                string Crit = Campos.Descricao + " like '" + EscaparTexto(Descricao) + "' and " + Campos.CodModulo + " = " + Motor.Modulo.ToString() + " and " + Campos.Parente + " = " + GetParenteFin(_Parente).ToString();
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, Crit);

                if (Dt.Rows.Count > 0)
                {
                    return PerfilAcessoRentatix.TemPerfilAcesso(Conversor.GetNumero(Dt.Rows[0][0]));
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Same as TemAcesso, except the parent is resolved only among top-level entries: through
        /// LIKE, "DEFINICOES" also names the POS child "DEFINIÇÕES".
        /// </summary>
        public static bool TemAcessoPrincipal(string _Parente, string Descricao)
        {
            try
            {
                if (Motor.UtilizadorCodigo <= 0)
                    return false;
                else if (Conversor.GetNumero(Motor.UtizadorCodPerfil) == 1)
                    return true;

                // Unlike the other checks, this one passes its text as query parameters rather
                // than through EscaparTexto. The trailing arguments follow the @p0, @p1 and @p2
                // placeholders in order. @p2, the current module, is used for both the entry and
                // its parent, and only the first returned code is checked.
                DataTable Dt = Motor.Conexao.Select("SELECT Codigo FROM " + Tabela + " WHERE Descricao like @p0 and CodModulo = @p2 and Parente in (select Codigo from " + Tabela + " where Parente = 0 and Descricao like @p1 and CodModulo = @p2)", Descricao, _Parente, Motor.Modulo);

                if (Dt.Rows.Count > 0)
                {
                    return PerfilAcessoRentatix.TemPerfilAcesso(Conversor.GetNumero(Dt.Rows[0][0]));
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Works like GetParente but searches only nested entries (Parente != 0). A result of 0
        /// still means no match or a failed query, and in that case TemAcessoCadFin searches among
        /// top-level entries.
        /// </summary>
        private static int GetParenteFin(string Descricao)
        {
            int Codigo = 0;
            try
            {
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, " Parente != 0 and " + Campos.Descricao + " like '" + EscaparTexto(Descricao) + "' and codModulo=" + Motor.Modulo.ToString());

                if (Dt.Rows.Count > 0)
                {
                    Codigo = Conversor.GetNumero(Dt.Rows[0][0]);
                }
            }
            catch (Exception) { }
            return Codigo;
        }

        /// <summary>
        /// Checks the entry named Descricao anywhere below the top level of the current module,
        /// with no parent condition. The first nested match is the one checked, so for a
        /// description that occurs under several parents, such as VISUALIZAR, the result order
        /// decides which entry is checked.
        /// </summary>
        public static bool TemAcessoTopo(string Descricao)
        {
            try
            {
                if (Motor.UtilizadorCodigo <= 0)
                    return false;
                else if (Conversor.GetNumero(Motor.UtizadorCodPerfil) == 1)
                    return true;

                string Crit = Campos.Descricao + " like '" + EscaparTexto(Descricao) + "' and " + Campos.CodModulo + " = " + Motor.Modulo.ToString() + " and " + Campos.Parente + " != 0 " ;
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, Crit);

                if (Dt.Rows.Count > 0)
                {
                    return PerfilAcessoRentatix.TemPerfilAcesso(Conversor.GetNumero(Dt.Rows[0][0]));
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Variant for a given profile instead of the logged-in one. There is no check for a
        /// logged-in user, profile 1 gives true, and codPerfil is passed to TemPerfilAcesso
        /// together with the entry's code. The entry is resolved as in the two-argument TemAcesso,
        /// within the current module.
        /// </summary>
        public static bool TemAcesso(string _Parente, string Descricao, int codPerfil)
        {
            try
            {
                if (codPerfil == 1)
                    return true;

                string Crit = Campos.Descricao + " like '" + EscaparTexto(Descricao) + "' and " + Campos.CodModulo + " = " + Motor.Modulo.ToString() + " and " + Campos.Parente + " = " + GetParente(_Parente).ToString();
                DataTable Dt = Motor.BuscarTabela_com_Criterio(Tabela, Crit);

                if (Dt.Rows.Count > 0)
                {
                    // Only the first matching row is checked; this overload hands the given
                    // profile to TemPerfilAcesso along with the code.
                    return PerfilAcessoRentatix.TemPerfilAcesso(Conversor.GetNumero(Dt.Rows[0][0]), codPerfil);
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// Seeds the access tree of the current module. It builds the laundry tree when
        /// Motor.Modulo equals the code of the module described as LAVANDARIA, and the
        /// GravarAcessosFacturacao tree otherwise. Gravar catches its own errors, so the seeding
        /// carries on past an entry that fails.
        /// </summary>
        public static void GravarAcessos()
        {
            try
            {
                // The code for LAVANDARIA is looked up in the module table on every call, and
                // every other module takes the else branch.
                if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(EvsaLin.ModuloRentatix.Tabela, Constante.Modulos.LAVANDARIA))
                    GravarAcessosLavandaria();
                else
                    GravarAcessosFacturacao();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the laundry module's tree level by level. Each Gravar returns the entry whose
        /// Codigo becomes the Parente of the calls that follow, so a parent's call must stay above
        /// those of its children. Compared with GravarAcessosFacturacao, it adds the ORDEM DE
        /// SERVIÇO POS entry, the LAVANDARIA group under CADASTROS and the LAVANDARIA report, and
        /// it has no ENERGIA report.
        /// </summary>
        private static void GravarAcessosLavandaria()
        {
            try
            {
        #region DOCUMENTOS
        // Top-level entries are written with parent 0, and Principal is reused for each top-level
        // group in turn.
        AcessoRentatix Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Documentos.DOCUMENTOS);

        #region POS
        AcessoRentatix Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.POS);
        #region FACTURA RECIBO
        // Each POS document type gets the same six action entries. Gravar keys on the parent as
        // well as the description, so the six under FACTURA RECIBO and the six under FACTURA are
        // separate rows with separate codes. Six document types times six actions give 36 action
        // rows.
        AcessoRentatix Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FacturaRecibo);
        AcessoRentatix refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
        #endregion

        #region FACTURA
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Factura);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
        #endregion

        #region GUIA DE REMESSA
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.GuiaRemessa);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
        #endregion

        #region GUIA DE TRANSPORTE
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.GuiaTransporte);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
        #endregion

        #region PROFORMA
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Proforma);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
        #endregion

        #region ORÇAMENTO
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Orcamento);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
        refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
        #endregion

        // These are leaves directly under POS with no children; Fr only holds each result here.
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.TrocarDocumento);
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DocumentosPendentes);
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.ConverterDocumentos);
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.TurnoPos);
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Historico);
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.GestaoStock);
        // ORDEM DE SERVIÇO appears only in this tree.
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.OrdemServico);
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Definicoes);
        #endregion

        #region EMITIDOS
        // Pos is reused for the next child of DOCUMENTOS, so the children of EMITIDOS must be
        // written right after it, before Pos is reassigned.
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.EMITIDOS);
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Emitidos.Visualizar);
        Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Emitidos.Anular);
        #endregion

        #region RECIBO
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.RECIBO);
        #endregion

        #region DEPOSITO
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.DEPOSITO_NA_CONTA_CORRENTE);
        #endregion

        #region NOTA DE PAGAMENTO
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.NOTA_DE_PAGAMENTO);
        #endregion

        #region PAGAMENTO FORNECEDOR
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.PAGAMENTO_FORNECEDOR);
        #endregion
        #endregion

        #region Financas
        // The text of this top-level entry is FINANÇAS, the same as the DEFINICOES child written
        // further down; Gravar keeps the two apart by their parents.
        Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Financas.FINANCAS);

        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Financas.TransferenciaValores);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Financas.SaftAo);
        #endregion

        #region Usuarios
        Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Usuarios.USUARIOS);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Usuarios.PerfilUsuarios);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Usuarios.AlterarSenha);
        #endregion

        #region Cadastros
        Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Cadastros.CADASTROS);

        #region  ENTIDADES
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Cadastros.ENTIDADES);
        AcessoRentatix Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Entidades.Utilizadores);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Entidades.Clientes);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Entidades.Fornecedores);
        #endregion
        
        #region  ARMAZEM
        // This ARMAZEM and the ARMAZEM under OUTROS share a description and differ only in their
        // parents.
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Cadastros.ARMAZEM);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Armazem.Servicos);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Armazem.Produtos);
        #endregion

        #region  FINANCAS
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Cadastros.FINANCAS);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.Cambios);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.ContaBancaria);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.FormaPagamento);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.FinalidadePagamento);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.Moedas);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.Bancos);
        #endregion

        #region LAVANDARIA
        // This group is written only in the laundry tree.
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Cadastros.LAVANDARIA);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Lavandaria.Tipo_de_Peças);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Lavandaria.Marcas);
        #endregion

        #region OUTROS
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Cadastros.OUTROS);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Outros.Veiculos);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Outros.Familia);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Outros.Armazem);
        Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Outros.Unidades);
        #endregion

        #endregion

        #region Stock
        Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.GestaoStock.GESTAO_STOCK);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.GestaoStock.EntradaStock);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.GestaoStock.Transferencias);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.GestaoStock.Baixa);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.GestaoStock.Inventario);
        #endregion

        #region Turno
        Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Turno.TURNO);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Turno.MEU_TURNO);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Turno.TURNO_GERAL);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Turno.CONMFIRMACAO);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Turno.VISUALIZAR);
        #endregion

        #region Definições
        Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Definicoes.DEFINICOES);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.DADOS_DA_EMPRESA);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.IMPRESSORAS);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.DISPOSITIVOS);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.FINANCAS);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.SEGURANCA);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.ASPECTO);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.PAPEL);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.POSTO_DE_VENDA);
        #endregion

        #region Relatorios
        Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Relatorios.RELATORIOS);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.COMÉRCIO);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.FINANCA);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.IMPOSTO);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.PRODUTOS);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.ARMAZENS);
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.DOCUMENTOS);
        // Laundry report entry; GravarAcessosFacturacao has none and may add ENERGIA in its place.
        Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.LAVANDARIA);
        #endregion

        #region Notificacoes
        // NOTIFICACOES is a top-level entry with no children.
        Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.NOTIFICACOES);
        #endregion
    }catch{
            }
}
        /// <summary>
        /// Public, unlike the laundry builder, so it can be called directly as well as through
        /// GravarAcessos. It writes the same tree without the laundry-only entries.
        /// </summary>
        public static void GravarAcessosFacturacao()
        {
            try
            {
                #region DOCUMENTOS
                // As in the laundry tree, each level depends on the Codigo of the entry last
                // stored in the variable it reads. Moving a parent's call below its children's
                // would file those children under whatever entry the variable held before.
                AcessoRentatix Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Documentos.DOCUMENTOS);

                #region POS
                AcessoRentatix Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.POS);
                #region FACTURA RECIBO
                AcessoRentatix Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FacturaRecibo);
                AcessoRentatix refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
                #endregion

                #region FACTURA
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Factura);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
                #endregion

                #region GUIA DE REMESSA
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.GuiaRemessa);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
                #endregion

                #region GUIA DE TRANSPORTE
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.GuiaTransporte);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
                #endregion

                #region PROFORMA
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Proforma);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
                #endregion

                #region ORÇAMENTO
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Orcamento);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.REFERENCIA_DE_ENTIDADE);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.IMPORTAR_DOCUMENTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DESCONTO);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.CANCELAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.FINALIZAR);
                refEntidade = Gravar(Motor.Modulo, Fr.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DEIXAR_PENDENTE);
                #endregion

                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.TrocarDocumento);
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.DocumentosPendentes);
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.ConverterDocumentos);
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.TurnoPos);
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Historico);
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.GestaoStock);
                // Unlike the laundry tree, this POS list has no ORDEM DE SERVIÇO entry.
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Pos.Definicoes);
                #endregion

                #region EMITIDOS
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.EMITIDOS);
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Emitidos.Visualizar);
                Fr = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Documentos.Emitidos.Anular);
                #endregion

                #region RECIBO
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.RECIBO);
                #endregion

                #region DEPOSITO
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.DEPOSITO_NA_CONTA_CORRENTE);
                #endregion

                #region NOTA DE PAGAMENTO
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.NOTA_DE_PAGAMENTO);
                #endregion

                #region PAGAMENTO FORNECEDOR
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Documentos.PAGAMENTO_FORNECEDOR);
                #endregion
                #endregion

                #region Financas
                Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Financas.FINANCAS);

                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Financas.TransferenciaValores);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Financas.SaftAo);
                #endregion

                #region Usuarios
                Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Usuarios.USUARIOS);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Usuarios.PerfilUsuarios);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Usuarios.AlterarSenha);
                #endregion

                #region Cadastros
                Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Cadastros.CADASTROS);

                #region  ENTIDADES
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Cadastros.ENTIDADES);
                AcessoRentatix Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Entidades.Utilizadores);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Entidades.Clientes);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Entidades.Fornecedores);
                #endregion

                #region  ARMAZEM
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Cadastros.ARMAZEM);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Armazem.Servicos);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Armazem.Produtos);
                #endregion

                #region  FINANCAS
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Cadastros.FINANCAS);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.Cambios);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.ContaBancaria);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.FormaPagamento);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.FinalidadePagamento);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.Moedas);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Financas.Bancos);
                #endregion

                #region OUTROS
                // OUTROS follows FINANCAS directly here, with no LAVANDARIA group between them.
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Cadastros.OUTROS);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Outros.Veiculos);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Outros.Familia);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Outros.Armazem);
                Sub = Gravar(Motor.Modulo, Pos.Codigo, AcessoRentatix.Acessos.Cadastros.Outros.Unidades);
                #endregion

                #endregion

                #region Stock
                Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.GestaoStock.GESTAO_STOCK);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.GestaoStock.EntradaStock);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.GestaoStock.Transferencias);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.GestaoStock.Baixa);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.GestaoStock.Inventario);
                #endregion

                #region Turno
                Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Turno.TURNO);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Turno.MEU_TURNO);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Turno.TURNO_GERAL);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Turno.CONMFIRMACAO);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Turno.VISUALIZAR);
                #endregion

                #region Definições
                Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Definicoes.DEFINICOES);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.DADOS_DA_EMPRESA);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.IMPRESSORAS);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.DISPOSITIVOS);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.FINANCAS);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.SEGURANCA);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.ASPECTO);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.PAPEL);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Definicoes.POSTO_DE_VENDA);
                #endregion

                #region Relatorios
                Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.Relatorios.RELATORIOS);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.COMÉRCIO);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.FINANCA);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.IMPOSTO);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.PRODUTOS);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.ARMAZENS);
                Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.DOCUMENTOS);
                // The energy module's report tab (MainRelatorios) needs its own entry, as the laundry
                // tree has LAVANDARIA.
                if (Motor.Modulo == Motor.BuscarCodigoPelaDescricao(EvsaLin.ModuloRentatix.Tabela, Constante.Modulos.ENERGIA))
                    Pos = Gravar(Motor.Modulo, Principal.Codigo, AcessoRentatix.Acessos.Relatorios.ENERGIA);
                #endregion

                #region Notificacoes
                Principal = Gravar(Motor.Modulo, 0, AcessoRentatix.Acessos.NOTIFICACOES);
                #endregion
            }
            catch{
                   }
        }

        /// <summary>
        /// Descriptions of every entry the seeding methods write, and the texts the TemAcesso
        /// checks are matched against. They are stored as row text, so changing one makes the next
        /// seeding insert a new row with the new text while the old row stays, since nothing here
        /// deletes rows.
        /// </summary>
        public static class Acessos
        {
            public const string NOTIFICACOES = "NOTIFICACOES";
            /// <summary>
            /// Unlike the entries around it, this is a static field that can be reassigned rather
            /// than a const, and neither tree-building method writes it.
            /// </summary>
            public static string Principal = "Principal";

            #region Cadastros
            public static class Cadastros
            {
                public const string CADASTROS = "CADASTROS";

                #region ENTIDADES
                public const string ENTIDADES = "ENTIDADES";
                public static class Entidades
                {
                    public const string Utilizadores = "UTILIZADORES";
                    public const string Clientes = "CLIENTES";
                    public const string Fornecedores = "FORNECEDORES";
                }
                #endregion

                #region ARMAZEM
                /// <summary>
                /// Same text as Outros.Armazem. Only the parent tells the two rows apart, so a
                /// lookup by description alone, such as GetParente, may return either of them.
                /// </summary>
                public const string ARMAZEM = "ARMAZEM";
                public static class Armazem
                {
                    public const string Produtos = "PRODUTOS";
                    public const string Servicos = "SERVICOS";

                }
                #endregion

                #region FINANCAS
                /// <summary>
                /// Spelled FINANCAS without the cedilla here, while Definicoes.FINANCAS and
                /// Financas.FINANCAS hold FINANÇAS.
                /// </summary>
                public const string FINANCAS = "FINANCAS";
                public static class Financas
                {
                    public const string Cambios = "CÂMBIOS";
                    public const string ContaBancaria = "CONTA BANCÁRIA";
                    public const string FormaPagamento = "FORMA DE PAGAMENTO";
                    public const string FinalidadePagamento = "FINALIDADE DE PAGAMENTO";
                    public const string Moedas = "MOEDAS";
                    public const string Bancos = "BANCOS";
                }
                #endregion

                #region LAVANDARIA
                public const string LAVANDARIA = "LAVANDARIA";
                public  static class  Lavandaria {
                    public const string Tipo_de_Peças = "TIPO DE PEÇAS";
                    public const string Marcas = "MARCAS";
                }
                #endregion

                #region OUTROS
                public const string OUTROS = "OUTROS";
                public static class Outros
                {
                    public const string Veiculos = "VEICULOS";
                    public const string Familia = "FAMÍLIA";
                    public const string Armazem = "ARMAZEM";
                    public const string Unidades = "UNIDADES";
                   
                }
                #endregion
            }
            #endregion

            #region Definições
            public static class Definicoes
            {
                public const string DEFINICOES = "DEFINICOES";
                public const string DADOS_DA_EMPRESA = "DADOS DA EMPRESA";
                public const string IMPRESSORAS = "IMPRESSORAS";
                public const string DISPOSITIVOS = "DISPOSITIVOS";
                /// <summary>
                /// Same text as the top-level Financas.FINANCAS. GetParenteFin, which skips
                /// top-level rows, resolves this text only to nested entries such as this one.
                /// </summary>
                public const string FINANCAS = "FINANÇAS";
                public const string SEGURANCA = "SEGURANÇA";
                public const string ASPECTO = "ASPECTO";
                public const string PAPEL = "PAPEL";
                public const string POSTO_DE_VENDA = "POSTO DE VENDA";
            }
            #endregion

            #region Documentos
            public static class Documentos
            {
                /// <summary>
                /// DOCUMENTOS is the top-level group and POS is one of its children;
                /// Relatorios.DOCUMENTOS repeats the same text under RELATORIOS.
                /// </summary>
                public const string POS = "POS";
                public const string DOCUMENTOS = "DOCUMENTOS";

                #region Emitidos
                public const string EMITIDOS = "EMITIDOS";

                public static class Emitidos
                { 
                    public const string Visualizar = "VISUALIZAR";
                    public const string Anular = "ANULAR";
                }
                #endregion

                #region Pos
                /// <summary>
                /// Names for the POS children. The first six are document types, and each gets the
                /// last six names, the actions, as its children. The names in between are leaves
                /// directly under POS.
                /// </summary>
                public static class Pos
                {
                    public const string FacturaRecibo = "FACTURA RECIBO";
                    public const string Factura = "FACTURA";
                    public const string GuiaRemessa = "GUIA DE REMESSA";
                    public const string GuiaTransporte = "GUIA DE TRANSPORTE";
                    public const string Proforma = "PROFORMA";
                    public const string Orcamento = "ORÇAMENTO";
                    public const string TrocarDocumento = "TROCAR DOCUMENTO";
                    public const string DocumentosPendentes = "DOCUMENTOS PENDENTES";
                    public const string ConverterDocumentos = "CONVERTER DOCUMENTOS";
                    public const string OrdemServico = "ORDEM DE SERVIÇO";
                    public const string TurnoPos = "TURNOPOS";
                    public const string Historico = "HISTÓRICO";
                    public const string GestaoStock = "GESTÃO DE STOCK";
                    public const string Definicoes = "DEFINIÇÕES";
                    public const string REFERENCIA_DE_ENTIDADE = "REFERÊNCIA DE ENTIDADE";
                    public const string IMPORTAR_DOCUMENTO = "IMPORTAR DOCUMENTO";
                    public const string DESCONTO = "DESCONTO";
                    public const string CANCELAR = "CANCELAR";
                    public const string FINALIZAR = "FINALIZAR";
                    public const string DEIXAR_PENDENTE = "DEIXAR PENDENTE";

                }
                #endregion

                #region RECIBO
                public const string RECIBO = "RECIBO";
                #endregion

                #region DEPOSITO
                public const string DEPOSITO_NA_CONTA_CORRENTE = "DEPOSITO NA CONTA CORRENTE";
                #endregion

                #region NOTA DE PAGAMENTO
                public const string NOTA_DE_PAGAMENTO = "NOTA DE PAGAMENTO";
                #endregion

                #region PAGAMENTO FORNECEDOR
                public const string PAGAMENTO_FORNECEDOR = "PAGAMENTO FORNECEDOR";
                #endregion

            }
            #endregion

            #region Financas
            public static class Financas
            {
                /// <summary>
                /// Text of the top-level finance group; it is identical to Definicoes.FINANCAS, the
                /// case GetParenteFin handles by skipping top-level rows.
                /// </summary>
                public const string FINANCAS = "FINANÇAS";
                public const string TransferenciaValores = "TRANSFERENCIA DE VALORES";
                public const string SaftAo = "SAFT AO";
            }
            #endregion

            #region Usuarios
            public static class Usuarios
            {
                public const string USUARIOS = "USUARIOS";
                public const string PerfilUsuarios = "PERFIL DE USUARIOS";
                public const string AlterarSenha = "ALTERAR SENHA";
            }
            #endregion

            #region Stock
            public static class GestaoStock
            {
                /// <summary>
                /// GESTÃO STOCK is the top-level group. Pos.GestaoStock, with the text GESTÃO DE
                /// STOCK, is a separate child of POS.
                /// </summary>
                public const string GESTAO_STOCK = "GESTÃO STOCK";
                public const string EntradaStock = "ENTRADA EM STOCK";
                public const string Transferencias = "TRANSFERENCIAS";
                public const string Baixa = "BAIXA";
                public const string Inventario = "INVENTARIO";
            }
            #endregion

            #region Turno
            public static class Turno
            {
                public const string TURNO = "TURNO";

                public const string MEU_TURNO = "MEU TURNO";
                public const string TURNO_GERAL = "TURNO GERAL";
                public const string CONMFIRMACAO = "CONMFIRMACAO";
                public const string VISUALIZAR = "VISUALIZAR";
            }
            #endregion

            #region Relatórios
            public static class Relatorios
            {
                public const string RELATORIOS = "RELATORIOS";

                public const string COMÉRCIO = "COMÉRCIO";
                public const string FINANCA = "FINANÇA";
                public const string IMPOSTO = "IMPOSTO";
                public const string PRODUTOS = "PRODUTOS";
                public const string ARMAZENS = "ARMAZENS";
                public const string DOCUMENTOS = "DOCUMENTOS";
                public const string CONTABILIDADE = "CONTABILIDADE";
                public const string LAVANDARIA = "LAVANDARIA";
                public const string ENERGIA = "ENERGIA";
            }
            #endregion
        }
    }
}
