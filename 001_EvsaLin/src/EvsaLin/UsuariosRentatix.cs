/*
 * Maps rows of the Usuarios table to user objects and handles sign-in against that table. login
 * checks the credentials first with the password passed through EncryptN and then as given. On
 * success, buscandoCodEntidade fills Motor's static current-user fields, which VerificarSenha and
 * TemDocumentoPendente later read through Motor. Instance methods load a user by code or by
 * employee code, and GetCampos and GetValores feed Inserir and Actualizar with matching column and
 * value lists. The remaining static methods each run queries to test a restore permission, pending
 * documents, username clashes and profile use.
 */
using static Rentatix.Cache.CachePermicaoSoft;
using ObteTo.Business;
using ObteTo.Utilidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Constante = ObteTo.Definicoes.Constante;
using Cryptography = ObteTo.Utilidades.Cryptography;

namespace EvsaLin
{
    public class UsuariosRentatix
    {
        public static Rentatix.Cache.CachePermicaoSoft.VENDAS2 PERMICOESPOS;

        public static class Campos
        {
            public static string Codigo = Constante.Campo.Codigo;
            public static string Username = Constante.Campo.Username;
            public static string CodFuncionario = Constante.Campo.CodFuncionario;
            public static string Password = Constante.Campo.Password;
            public static string OldPassword = Constante.Campo.OldPassword;
            public static string CodPerfil = Constante.Campo.CodPerfil;
            public static string StatusPass = Constante.Campo.StatusPass;
            public static string SomentePOS = Constante.Campo.SomentePOS;
            public static string Status = Constante.Campo.status;
        }

        public static String Tabela = Constante.Tabela.Usuarios;
        #region Propriedades

        public int Codigo { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string OldPassword { get; set; }
        public int Status { get; set; }
        public string SomentePOS { get; set; }
        public int StatusPass { get; set; }

        public PerfilRentatix Perfil = new PerfilRentatix();
        public FuncionariosRentatix Funcionario = new FuncionariosRentatix();
        #endregion
        #region Métodos
        public UsuariosRentatix() { }

        public UsuariosRentatix(Object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }
        /// <summary>
        /// Returns a new empty instance when Codigo is 0 or less, no row matches or anything
        /// throws; on success it fills this and returns it. With ciclos above 0 it then loads the
        /// profile and the employee, passing ciclos on unchanged to the employee.
        /// </summary>
        public UsuariosRentatix Get(int ciclos)
        {
            try
            {
                if (Codigo <= 0)
                    return new UsuariosRentatix();

                DataTable tabela = Motor.BuscarTabela_com_Criterio(Constante.Tabela.Usuarios, Constante.Campo.Codigo + " = " + Codigo);
                if (tabela.Rows.Count == 0)
                    return new UsuariosRentatix();

                // Only the first row is read; profile and employee get just their codes here and
                // stay otherwise empty unless ciclos is positive.
                Perfil.Codigo = Conversor.GetNumero(tabela.Rows[0][Campos.CodPerfil]);
                Funcionario.Codigo = Conversor.GetNumero(tabela.Rows[0][Campos.CodFuncionario]);
                Username = tabela.Rows[0][Campos.Username].ToString();
                Password = tabela.Rows[0][Campos.Password].ToString();
                OldPassword = tabela.Rows[0][Campos.OldPassword].ToString();
                Status = Conversor.GetNumero(tabela.Rows[0][Campos.Status]);
                StatusPass = Conversor.GetNumero(tabela.Rows[0][Campos.StatusPass]);
                SomentePOS = Conversor.GetString(tabela.Rows[0][Campos.SomentePOS]);
                if (ciclos <= 0)
                    return this;

                Perfil.Get();
                Funcionario.Get(ciclos);
                return this;
            }
            catch (Exception ex)
            {
                return new UsuariosRentatix();
            }
        }
        /// <summary>
        /// Same mapping as Get, but the row is found by CodFuncionario and Codigo is also taken
        /// from it; if several users share the employee, only the first returned row is used.
        /// </summary>
        public UsuariosRentatix GetByCodFuncionario(int ciclos, int CodFuncionario)
        {
            try
            {
                if (CodFuncionario <= 0)
                    return new UsuariosRentatix();

                DataTable tabela = Motor.BuscarTabela_com_Criterio(Constante.Tabela.Usuarios, Constante.Campo.CodFuncionario + " = " + CodFuncionario);
                if (tabela.Rows.Count == 0)
                    return new UsuariosRentatix();

                Codigo = Conversor.GetNumero(tabela.Rows[0][Campos.Codigo]);
                Perfil.Codigo = Conversor.GetNumero(tabela.Rows[0][Campos.CodPerfil]);
                Funcionario.Codigo = Conversor.GetNumero(tabela.Rows[0][Campos.CodFuncionario]);
                Username = tabela.Rows[0][Campos.Username].ToString();
                Password = tabela.Rows[0][Campos.Password].ToString();
                OldPassword = tabela.Rows[0][Campos.OldPassword].ToString();
                Status = Conversor.GetNumero(tabela.Rows[0][Campos.Status]);
                StatusPass = Conversor.GetNumero(tabela.Rows[0][Campos.StatusPass]);
                SomentePOS = Conversor.GetString(tabela.Rows[0][Campos.SomentePOS]);
                if (ciclos <= 0)
                    return this;

                Perfil.Get();
                Funcionario.Get(ciclos);
                return this;
            }
            catch (Exception ex)
            {
                return new UsuariosRentatix();
            }
        }
        /// <summary>
        /// Doubles each backslash and single quote so the value can sit inside a quoted SQL
        /// literal; for example a'b\c becomes a''b\\c. Null passes through as null.
        /// </summary>
        private static string EscaparTexto(string texto)
        {
            if (texto == null)
                return null;

            return texto.Replace("\\", "\\\\").Replace("'", "''");
        }
        /// <summary>
        /// Returns -1 when the encrypted credentials do not match. Otherwise it returns 1 or 0 from
        /// the character at index 17 of the profile's permicaoOutros string. It returns 0 when no
        /// joined row exists or anything throws, including a string shorter than 18 characters.
        /// </summary>
        public static int CheckPermicaoRestaurarBackup(string user, string pass)
        {
            try
            {
                if (loginCrypted(user, pass))
                {
                    // Joins the user's profile from permicoes and matches on the encrypted
                    // password, the same form loginCrypted has just accepted.
                    string query = @"
                            SELECT permicaoOutros FROM usuarios
                            inner join permicoes on permicoes.Codigo=usuarios.Codperfil
                            where Username= '" + EscaparTexto(user) + "' and Password= '" + EscaparTexto(Cryptography.RentatixCryptography.EncryptN(pass)) + @"'
                            ";

                    DataTable tabela = Motor.Conexao.Select(query);

                    if (tabela.Rows.Count > 0)
                    {
                        string permicoes = tabela.Rows[0][0].ToString();

                        if (Conversor.GetStringToBool(permicoes[17]))
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }

                }
                else
                {
                    return -1;
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Tries the encrypted form first so that senha holds whichever form matched the stored
        /// Password. buscandoCodEntidade repeats the lookup with that value; with the raw password
        /// after an encrypted match it would find no row and leave Motor's user fields unset.
        /// </summary>
        public static bool login(string user, string pass)
        {
            bool retorno = false;
            string senha = pass;

            if (loginCrypted(user, pass))
            {
                retorno = true;
                senha = Cryptography.RentatixCryptography.EncryptN(pass);
            }
            else
            if (loginNormal(user, pass))
            {
                retorno = true;
            }
            else
            {
                retorno = false;
            }

            if (retorno)
            {

                // Runs only after a match; the returned value does not depend on whether the
                // session fields were actually loaded.
                buscandoCodEntidade(user, senha);
            }
            return retorno;
        }
        /// <summary>
        /// Reads LogUsuario for Motor.UtilizadorCodigo, so it gives meaningful results only after
        /// login has filled that field. Returns true when the user has no log rows or has an active
        /// row whose DataExpiracao has passed. It returns false otherwise or when a query throws.
        /// </summary>
        public static bool VerificarSenha()
        {
            bool retorno = false;
            try
            {
                string query = "SELECT* FROM LogUsuario WHERE CodUsuario = '" + Motor.UtilizadorCodigo + "'";

                DataTable tabela = Motor.Conexao.Select(query);

                if (tabela.Rows.Count == 0)
                {
                    return true;
                }
                
                string sql = "SELECT*FROM LogUsuario WHERE CodUsuario='" + Motor.UtilizadorCodigo + "' and DataExpiracao<=NOW() and Status=1;";

                DataTable tbb = Motor.Conexao.Select(sql);

                if (tbb.Rows.Count == 0)
                {
                    // Repeats the first query. Only when that query finds nothing does it add a
                    // log entry whose Senha is the stored password decrypted and re-encrypted and
                    // whose Data lies 30 days ahead.
                    string querye = "SELECT* FROM LogUsuario WHERE CodUsuario = '" + Motor.UtilizadorCodigo + "'";


                    DataTable tae = Motor.Conexao.Select(querye);

                    if (tae.Rows.Count == 0)
                    {
                        LogUsuarioRentatix LOG = new LogUsuarioRentatix();
                        LOG.Senha = Cryptography.RentatixCryptography.EncryptN(Cryptography.RentatixCryptography.DecryptN(Motor.UtilizadorSenha));
                        LOG.Data = DateTime.Now.AddDays(30);
                        LOG.Inserir();
                    }
                    retorno = false;
                }
                else { retorno = true; }

            }
            catch (Exception ex)
            {

            }
            return retorno;
        }
        /// <summary>
        /// Compares the password exactly as typed against the stored Password; on a query error it
        /// shows a message box and reports no match.
        /// </summary>
        private static bool loginNormal(string user, string pass)
        {
            bool retorno = false;
            string query = "SELECT * FROM usuarios where Username= '" + EscaparTexto(user) + "' and Password= '" + EscaparTexto(pass) + "' ";
            try
            {
                DataTable tabela = new DataTable();
                tabela = Motor.Conexao.Select(query);
                if (tabela.Rows.Count > 0)
                {
                    retorno = true;
                }
            }
            catch (Exception ex)
            {

                System.Windows.Forms.MessageBox.Show("Erro ao selecionar dados\n" + ex, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return retorno;
        }
        /// <summary>
        /// Works like loginNormal except that the password first goes through EncryptN, so it
        /// matches accounts whose stored Password is in encrypted form.
        /// </summary>
        private static bool loginCrypted(string user, string pass)
        {
            bool retorno = false;

            string query = "SELECT * FROM usuarios where Username= '" + EscaparTexto(user) + "' and Password= '" + EscaparTexto(Cryptography.RentatixCryptography.EncryptN(pass)) + "' ";

            try
            {
                DataTable tabela = new DataTable();
                tabela = Motor.Conexao.Select(query);

                if (tabela.Rows.Count > 0)
                {
                    retorno = true;
                }
            }
            catch (Exception ex)
            {

                System.Windows.Forms.MessageBox.Show("Erro ao selecionar dados\n" + ex, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
            return retorno;
        }
        /// <summary>
        /// Joins the user to its employee, profile and entity and copies the first row into Motor's
        /// static session fields. It then loads Motor.Utilizador with two levels of related objects
        /// and calls CarregarTurno. When no row is found or an exception occurs, the earlier values
        /// stay in place and nothing is reported.
        /// </summary>
        private static void buscandoCodEntidade(string user, string senha)
        {
            try
            {
                DataTable tabela = new DataTable();
                string query = @"SELECT  funcionarios.codentidade, entidades.Nome, usuarios.Codigo as codusuario, usuarios.CodPerfil, perfil.Descricao, perfil.status, usuarios.Password, entidades.Foto 
                                FROM usuarios 
                            join funcionarios on funcionarios.Codigo = usuarios.codfuncionario join perfil on perfil.Codigo=usuarios.CodPerfil join entidades on entidades.Codigo=funcionarios.CodEntidade
                            where Username= '" + EscaparTexto(user) + "' and Password= '" + EscaparTexto(senha) + "' ";

                tabela = Motor.Conexao.Select(query);

                if (tabela.Rows.Count > 0)
                {
                    Motor.UtilizadorCodEntidade = Conversor.GetNumero(tabela.Rows[0]["codentidade"]);
                    Motor.UtilizadorCodigo = Conversor.GetNumero(tabela.Rows[0]["codusuario"]);
                    Motor.UtilizadorPerfil = tabela.Rows[0]["Descricao"].ToString();
                    Motor.UtizadorCodPerfil = Conversor.GetNumero(tabela.Rows[0]["CodPerfil"].ToString());
                    Motor.UtilizadorPerfilCodEstado = Conversor.GetNumero(tabela.Rows[0]["status"].ToString());
                    Motor.UtilizadorNome = tabela.Rows[0]["Nome"].ToString();
                    Motor.UtilizadorSenha = tabela.Rows[0]["Password"].ToString();
                    Motor.UtilizadorFoto = Conversor.ImageFromBytes(tabela.Rows[0][global::Comunicacao.EntidadeRentatix.Campos.Foto]);
                    // Reads Motor.UtilizadorCodigo, so it has to come after that field is assigned
                    // above.
                    Motor.Utilizador = new UsuariosRentatix(Motor.UtilizadorCodigo).Get(2);
                    Motor.CarregarTurno();
                }


            }
            catch (Exception ex)
            {

            }

        }
        /// <summary>
        /// Returns -1 when the encrypted credentials do not match, and 0 in every other case,
        /// including an exception.
        /// </summary>
        public static int CheckPermicaoPOs(string user, string pass)
        {
            try
            {
                if (loginCrypted(user, pass))
                {
                }
                else
                {
                    return -1;
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        #endregion
        /// <summary>
        /// Turns a flag string into the nested sales permission object, reading characters 0 to 43
        /// in order through GetStringToBool, one per flag; a string shorter than 44 characters
        /// throws IndexOutOfRangeException. Index 28 is a single flag, while each document block
        /// takes a contiguous run; for example, FACTURA uses 7 to 12.
        /// </summary>
        private static Rentatix.Cache.CachePermicaoSoft.VENDAS2 LoadPermicaopermicaoVendas(string permicao)
        {
            return new Rentatix.Cache.CachePermicaoSoft.VENDAS2()
            {

                VENDA = Conversor.GetStringToBool(permicao[0]),
                FACTURARECIBO = new Rentatix.Cache.CachePermicaoSoft.FACTURARECIBO()
                {
                    FACTURARECIBOS = Conversor.GetStringToBool(permicao[1]),
                    REFERENCIADEENTIDADE = Conversor.GetStringToBool(permicao[2]),
                    IMPORTARDOCUMENTO = Conversor.GetStringToBool(permicao[3]),
                    DESCONTO = Conversor.GetStringToBool(permicao[4]),
                    CANCELAR = Conversor.GetStringToBool(permicao[5]),
                    FINALINZAR = Conversor.GetStringToBool(permicao[6])
                },
                FACTURA = new Rentatix.Cache.CachePermicaoSoft.FACTURA()
                {
                    FACTURAS = Conversor.GetStringToBool(permicao[7]),
                    REFERENCIADEENTIDADE = Conversor.GetStringToBool(permicao[8]),
                    IMPORTARDOCUMENTO = Conversor.GetStringToBool(permicao[9]),
                    DESCONTO = Conversor.GetStringToBool(permicao[10]),
                    CANCELAR = Conversor.GetStringToBool(permicao[11]),
                    FINALINZAR = Conversor.GetStringToBool(permicao[12])
                },
                FACTURARASCUNHO = new Rentatix.Cache.CachePermicaoSoft.FACTURARASCUNHO()
                {
                    FACTURARASCUNHOS = Conversor.GetStringToBool(permicao[13]),
                    REFERENCIADEENTIDADE = Conversor.GetStringToBool(permicao[14]),
                    IMPORTARDOCUMENTO = Conversor.GetStringToBool(permicao[15]),
                    DESCONTO = Conversor.GetStringToBool(permicao[16]),
                    CANCELAR = Conversor.GetStringToBool(permicao[17]),
                    FINALINZAR = Conversor.GetStringToBool(permicao[18])
                },
                GUIADEREMESSA = new Rentatix.Cache.CachePermicaoSoft.GUIADEREMESSA()
                {
                    GUIADEREMESSAS = Conversor.GetStringToBool(permicao[19]),
                    REFERENCIADEENTIDADE = Conversor.GetStringToBool(permicao[20]),
                    IMPORTARDOCUMENTO = Conversor.GetStringToBool(permicao[21]),
                    DESCONTO = Conversor.GetStringToBool(permicao[22]),
                    CANCELAR = Conversor.GetStringToBool(permicao[23]),
                    FINALINZAR = Conversor.GetStringToBool(permicao[24]),
                },
                GUIADETRANSPORTE = new Rentatix.Cache.CachePermicaoSoft.GUIADETRANSPORTE()
                {
                    GUIADETRANSPORTES = Conversor.GetStringToBool(permicao[25]),
                    CANCELAR = Conversor.GetStringToBool(permicao[26]),
                    FINALINZAR = Conversor.GetStringToBool(permicao[27]),
                },
                RECIBO = Conversor.GetStringToBool(permicao[28]),


                PROFORMA = new Rentatix.Cache.CachePermicaoSoft.PROFORMA()
                {
                    PROFORMAS = Conversor.GetStringToBool(permicao[29]),
                    REFERENCIADEENTIDADE = Conversor.GetStringToBool(permicao[30]),
                    IMPORTARDOCUMENTO = Conversor.GetStringToBool(permicao[31]),
                    DESCONTO = Conversor.GetStringToBool(permicao[32]),
                    CANCELAR = Conversor.GetStringToBool(permicao[33]),
                    FINALINZAR = Conversor.GetStringToBool(permicao[34]),
                },
                ORCAMENTO = new Rentatix.Cache.CachePermicaoSoft.ORCAMENTO()
                {
                    ORCAMENTOS = Conversor.GetStringToBool(permicao[35]),
                    REFERENCIADEENTIDADE = Conversor.GetStringToBool(permicao[36]),
                    IMPORTARDOCUMENTO = Conversor.GetStringToBool(permicao[37]),
                    DESCONTO = Conversor.GetStringToBool(permicao[38]),
                    CANCELAR = Conversor.GetStringToBool(permicao[39]),
                    FINALINZAR = Conversor.GetStringToBool(permicao[40]),
                },
                CONVERSAORASCUNHO = new Rentatix.Cache.CachePermicaoSoft.CONVERSAORASCUNHO()
                {
                    CONVERSAORASCUNHOS = Conversor.GetStringToBool(permicao[41]),
                    FACTURARECIBO = Conversor.GetStringToBool(permicao[42]),
                    FACTURA = Conversor.GetStringToBool(permicao[43]),
                }

            };
        }
        /// <summary>
        /// Kept parallel with GetValores under the same conditions and order, so each name pairs
        /// with the value at the same index. Empty strings and codes of 0 are left out. Status and
        /// StatusPass are added whenever they are 0 or more, so a default of 0 is written.
        /// </summary>
        List<string> GetCampos()
        {
            List<string> listaDeCampos = new List<string>();
            try
            {
                if (!string.IsNullOrEmpty(Username)) listaDeCampos.Add(Campos.Username);
                if (!string.IsNullOrEmpty(Password)) listaDeCampos.Add(Campos.Password);
                if (!string.IsNullOrEmpty(OldPassword)) listaDeCampos.Add(Campos.OldPassword);


                if (Funcionario.Codigo > 0) listaDeCampos.Add(Campos.CodFuncionario);
                if (Perfil.Codigo > 0) listaDeCampos.Add(Campos.CodPerfil);

                if (Status >= 0) listaDeCampos.Add(Campos.Status);
                if (StatusPass >= 0) listaDeCampos.Add(Campos.StatusPass);

                if (!string.IsNullOrEmpty(SomentePOS)) listaDeCampos.Add(Campos.SomentePOS);

            }
            catch (Exception)
            {
            }
            return listaDeCampos;

        }
        List<object> GetValores()
        {
            List<object> listaDeValores = new List<object>();
            try
            {

                if (!string.IsNullOrEmpty(Username)) listaDeValores.Add(Username);
                if (!string.IsNullOrEmpty(Password)) listaDeValores.Add(Password);
                if (!string.IsNullOrEmpty(OldPassword)) listaDeValores.Add(OldPassword);

                if (Funcionario.Codigo > 0) listaDeValores.Add(Funcionario.Codigo);
                if (Perfil.Codigo > 0) listaDeValores.Add(Perfil.Codigo);

                if (Status >= 0) listaDeValores.Add(Status);
                if (StatusPass >= 0) listaDeValores.Add(StatusPass);
                if (!string.IsNullOrEmpty(SomentePOS)) listaDeValores.Add(SomentePOS);

            }
            catch (Exception)
            {

            }
            return listaDeValores;
        }
        /// <summary>
        /// Sets Status to 1 before inserting, so new accounts start with that value. Returns the
        /// generated code, or 0 on failure, without storing it in Codigo. When Codigo is already
        /// set it returns Actualizar's result instead.
        /// </summary>
        public int Inserir()
        {

            int retorno = 0;
            if (Codigo > 0)
                return Actualizar();
            else
            {
                Status = 1;

                try
                {
                    retorno = Conversor.GetNumero(Motor.Conexao.InsertGetCodigo(Tabela, GetCampos(), GetValores()));
                }
                catch (Exception ex)
                {
                    return 0;
                }
                return retorno;

            }
        }
        /// <summary>
        /// Returns this.Codigo when Update completes without throwing, whatever Update returned,
        /// and 0 when it throws.
        /// </summary>
        public int Actualizar()
        {
            int retorno = 0;
            try
            {
                retorno = Conversor.GetNumero(Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo));
            }
            catch (Exception)
            {
                return 0;
            }
            return this.Codigo;
        }
        /// <summary>
        /// Looks for documents still marked Pendente for the company in Motor.Empresa and the given
        /// user code. Because of the inner joins, a document with no matching type, employee or
        /// user row is not counted. Returns false if the query throws.
        /// </summary>
        public static bool TemDocumentoPendente(int CodUsername)
        {
            bool retorno = false;



            string sql = @"select documentos.codigo, documentos.Hora, tipodocumento.descricao as documento, tipodocumento.financeiro, Funcionarios.nome, documentos.total from documentos";
            sql += @" join tipodocumento on tipodocumento.codigo = documentos.codtipodocumento join Funcionarios on Funcionarios.codigo = documentos.codFuncionario join usuarios on usuarios.codigo = documentos.codusuario";
            sql += @" where documentos.Pendente = 1 and documentos.codempresa=" + Motor.Empresa.Codigo + " and Documentos.CodUsuario=" + CodUsername + "";

            try
            {

                DataTable dados = Motor.Conexao.Select(sql);

                if (dados.Rows.Count > 0)
                {
                    retorno = true;
                }

            }
            catch (Exception)
            {

            }

            return retorno;
        }
        /// <summary>
        /// Returns true when a different user already has this username. The Codigo&lt;&gt; filter
        /// lets an existing user keep its own name, and a code of 0 checks the name against every
        /// saved user. Errors return false.
        /// </summary>
        public static bool VerificarNome(string text, int codigo)
        {
            bool retorno = false;
            try
            {
                


                string sql = string.Format(" select * from Usuarios where Usuarios.Username='{0}' and Usuarios.Codigo<>{1}", EscaparTexto(text), codigo);

                DataTable tbl = Motor.Conexao.Select(sql);

                if (tbl.Rows.Count > 0)
                {
                    retorno = true;
                }
            }
            catch (Exception e)
            {
            }
            return retorno;
        }
        /// <summary>
        /// Returns true when at least one user references the given profile code; errors return
        /// false.
        /// </summary>
        public static bool VerificarPerfil(int CodPerfil)
        {
            bool retorno = false;
            try
            {
                

                string sql = String.Format("SELECT * FROM {0} where {1} = {2}", Tabela, UsuariosRentatix.Campos.CodPerfil,CodPerfil);

                DataTable tbl = Motor.Conexao.Select(sql);

                if (tbl.Rows.Count > 0)
                {
                    retorno = true;
                }
            }
            catch (Exception e)
            {
            }
            return retorno;
        }
    }
}
