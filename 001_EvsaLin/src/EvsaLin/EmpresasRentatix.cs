/*
 * Holds one company record and maps it to and from the companies table through Motor, and also
 * keeps license data in step between a local licencas table and a remote database of licenses,
 * machines and clients. Get fills the instance from the row with its code, and Inserir and
 * Actualizar write it back from two parallel lists built by GetCampos and GetValores. EnviarDados
 * takes a key for a license created today and still 'desactive', copies it into licencas,
 * registers the client and machine remotely when absent and marks the license active.
 * RecuperarLicenca rebuilds licencas from the remote licenses tied to the current company NIF and
 * machine key. The license methods read the shared Motor.Empresa and ComputerInfo.chavepc, and
 * each method that talks to a database catches exceptions and returns a default or does nothing.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObteTo.Business;
using static ObteTo.Business.Motor;
using Constante = ObteTo.Definicoes.Constante;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using ObteTo.Utilidades.PCINFO;
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace EvsaLin
{
    public class EmpresasRentatix
    {
        /// <summary>
        /// Passed to RentatixCryptography.DecryptN in InserirLicencaTeste; no other member here
        /// reads it.
        /// </summary>
        static string key = "PLACEHOLDER_KEY";
        /// <summary>
        /// AES key for Encrypt and Decrypt; its UTF-8 byte length must be a valid AES key size (16,
        /// 24 or 32 bytes), or assigning aes.Key throws.
        /// </summary>
        private static readonly byte[] key2 = Encoding.UTF8.GetBytes("PLACEHOLDER_AES_KEY_32_BYTES_000");
        public int Codigo { get; set; }

        public string Descricao { get; set; }
        public string Nif { get; set; }
        public string Regime { get; set; }
        public string Registo { get; set; }
        public string Razao { get; set; }
        public string Identificador { get; set; }
        public Image Logotipo { get; set; }

        public string Telefone { get; set; }
        public string Email { get; set; }
        public string Site { get; set; }
        public string Provincia { get; set; }
        public string Cidade { get; set; }
        public string Rua { get; set; }
        public string Edifico { get; set; }
        public int status { get; set; }
        public string NomeComercial { get; set; }
        public string Fornecedor { get; set; }

        /// <summary>
        /// Table used by Inserir and Actualizar; Get and the NIF checks name their tables
        /// separately.
        /// </summary>
        public static string Tabela = Constante.Tabela.Empresas;

        /// <summary>
        /// Column names that Get reads by and that GetCampos writes; note that the property Edifico
        /// maps to the column Campos.Edificio and Telefone to Campos.telefone.
        /// </summary>
        public static class Campos
        {
            public static string Codigo = ObteTo.Definicoes.Constante.Campo.Codigo;
            public static string Descricao = Constante.Campo.Descricao;
            public static string NomeComercial = Constante.Campo.NomeComercial;
            public static string Nif = Constante.Campo.Nif;
            public static string Regime = Constante.Campo.Regime;
            public static string Registo = Constante.Campo.RegistoComercial;
            public static string Razao = Constante.Campo.RazaoSocial;
            public static string Identificador = Constante.Campo.Identificador;
            public static string Logotipo = Constante.Campo.Logotipo;

            public static string telefone = Constante.Campo.Telefone;
            public static string Email = Constante.Campo.Email;
            public static string Site = Constante.Campo.Site;
            public static string Provincia = Constante.Campo.Provincia;
            public static string Cidade = Constante.Campo.Cidade;
            public static string Rua = Constante.Campo.Rua;
            public static string Edificio = Constante.Campo.Edificio;
            public static string Status = Constante.Campo.status;

        }

        public EmpresasRentatix()
        {
        }

        public EmpresasRentatix(object Codigo)
        {
            this.Codigo = Conversor.GetNumero(Codigo);
        }

        /// <summary>
        /// Returns this, filled from the first matching row, or a new empty instance when Codigo is
        /// not positive, no row matches or an error occurs, so callers must use the returned object
        /// rather than rely on this being filled.
        /// </summary>
        public EmpresasRentatix Get()
        {
            try
            {
                // A non-positive code skips the query entirely and yields an empty record.
                if (Codigo <= 0)
                    return new EmpresasRentatix();

                // The criterion is built as text, e.g. Codigo 12 gives "<codigo column> = 12";
                // Codigo is an int, so no quoting is needed.
                DataTable dt = Motor.BuscarTabela_com_Criterio(Constante.Tabela.Empresas, Constante.Campo.Codigo + " = " + Codigo.ToString());

                if (dt.Rows.Count > 0)
                {
                    Descricao = dt.Rows[0][Campos.Descricao].ToString();
                    NomeComercial = dt.Rows[0][Campos.NomeComercial].ToString();
                    Nif = dt.Rows[0][Campos.Nif].ToString();
                    Regime = dt.Rows[0][Campos.Regime].ToString();
                    Registo = dt.Rows[0][Campos.Registo].ToString();
                    Razao = dt.Rows[0][Campos.Razao].ToString();
                    Identificador = dt.Rows[0][Campos.Identificador].ToString();
                    // The logo column holds bytes and is turned back into an Image; GetValores
                    // does the reverse with ImagemParaByte.
                    Logotipo = Conversor.ImageFromBytes(dt.Rows[0][Campos.Logotipo]);
                    Telefone = dt.Rows[0][Campos.telefone].ToString();
                    Email = dt.Rows[0][Campos.Email].ToString();
                    Site = dt.Rows[0][Campos.Site].ToString();
                    Provincia = dt.Rows[0][Campos.Provincia].ToString();
                    Cidade = dt.Rows[0][Campos.Cidade].ToString();
                    Rua = dt.Rows[0][Campos.Rua].ToString();
                    Edifico = dt.Rows[0][Campos.Edificio].ToString();
                    status = Conversor.GetNumero(dt.Rows[0][Campos.Status].ToString());
                }
                else
                    return new EmpresasRentatix();

                return this;

            }
            catch (Exception ex)
            {
                // Errors are shown to the user in a message box before the empty record is
                // returned.
                MessageBox.Show("erro ao carregar empresa: " + ex.Message);
                return new EmpresasRentatix();
            }
        }

        /// <summary>
        /// Column list for Insert and Update; its order must match GetValores entry by entry.
        /// Codigo is left out, as Update receives it separately. With a logo the list has 16
        /// entries, without one 15.
        /// </summary>
        private List<string> GetCampos()
        {
            List<string> campos = new List<string>();

            try
            {
                campos.Add(Campos.Descricao);
                campos.Add(Campos.NomeComercial);
                campos.Add(Campos.Nif);
                campos.Add(Campos.Regime);
                campos.Add(Campos.Registo);
                campos.Add(Campos.Razao);
                campos.Add(Campos.Identificador);
                // The same null test guards the logo value in GetValores, which keeps both lists
                // the same length.
                if (Logotipo != null)
                    campos.Add(Campos.Logotipo);

                campos.Add(Campos.telefone);
                campos.Add(Campos.Email);
                campos.Add(Campos.Site);
                campos.Add(Campos.Provincia);
                campos.Add(Campos.Cidade);
                campos.Add(Campos.Rua);
                campos.Add(Campos.Edificio);
                campos.Add(Campos.Status);
            }
            catch (Exception ex)
            {

            }
            return campos;
        }

        /// <summary>
        /// Values in the same order as GetCampos; status is added as an int and the logo as bytes.
        /// </summary>
        private List<object> GetValores()
        {
            List<object> valores = new List<object>();

            try
            {
                valores.Add(Descricao);
                valores.Add(NomeComercial);
                valores.Add(Nif);
                valores.Add(Regime);
                valores.Add(Registo);
                valores.Add(Razao);
                valores.Add(Identificador);
                if (Logotipo != null)
                    valores.Add(Conversor.ImagemParaByte(Logotipo));

                valores.Add(Telefone);
                valores.Add(Email);
                valores.Add(Site);
                valores.Add(Provincia);
                valores.Add(Cidade);
                valores.Add(Rua);
                valores.Add(Edifico);
                valores.Add(status);
            }
            catch (Exception ex)
            {

            }
            return valores;
        }

        /// <summary>
        /// A positive Codigo means the record already exists, so the call becomes an update;
        /// otherwise a new row is inserted and any exception gives false.
        /// </summary>
        public bool Inserir()
        {
            bool inserido = false;

            if (Codigo > 0)
                return Actualizar();
            else
            {
                // Every new insert writes Identificador as empty, and this also overwrites the
                // property on the instance.
                Identificador = "";
                try
                {
                    inserido = Motor.Conexao.Insert(Tabela, GetCampos(), GetValores());
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return inserido;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' literal; with barras,
        /// backslashes are doubled as well, for queries to the remote server, where a backslash in
        /// a literal is an escape character. Example: O'Neil\x with barras becomes O''Neil\\x. A
        /// null input returns null, which string concatenation turns into an empty literal ''.
        /// </summary>
        private static string EscaparSql(string valor, bool barras = false)
        {
            if (valor == null)
                return null;
            if (barras)
                valor = valor.Replace("\\", "\\\\");
            return valor.Replace("'", "''");
        }

        /// <summary>
        /// True when a company row other than the current one (by code, from Motor.Empresa.Codigo)
        /// has a NIF matching by LIKE; a failed query counts as not found.
        /// </summary>
        public static bool VerificarNif(string Nif)
        {
            bool is_ = false;

            try
            {
                string sql = "select*from empresas where nif like '" + EscaparSql(Nif) + "' and codigo != " + Motor.Empresa.Codigo.ToString();

                object result = Motor.Conexao.Select(sql);

                // The cast needs Select to return a DataTable; anything else throws and ends in
                // false.
                var dt = (DataTable)result;

                if (dt.Rows.Count > 0)
                {
                    is_ = true;
                }
            }
            catch (Exception ex)
            {

            }

            return is_;
        }

        /// <summary>
        /// Like VerificarNif, but it leaves out the current company by its NIF instead of its code;
        /// with novaEmpresa the exclusion is dropped, so any stored row with this NIF counts.
        /// </summary>
        public static bool VerificarGeralNif(string Nif, bool novaEmpresa = false)
        {
            bool is_ = false;

            try
            {
                // Example: Nif 123, current NIF 456, novaEmpresa false gives "select*from empresas
                // where nif like '123' and nif != '456'".
                string sql = "select*from empresas where nif like '" + EscaparSql(Nif) + "'" + (novaEmpresa ? "" : " and nif != '" + EscaparSql(Motor.Empresa.Nif) + "'");

                object result = Motor.Conexao.Select(sql);

                var dt = (DataTable)result;

                if (dt.Rows.Count > 0)
                {
                    is_ = true;
                }
            }
            catch (Exception ex)
            {

            }

            return is_;
        }


        /// <summary>
        /// Updates the row identified by Codigo with the same column and value lists that Inserir
        /// uses.
        /// </summary>
        public bool Actualizar()        {
            bool actualizado = false;

            try
            {
                actualizado = Motor.Conexao.Update(Tabela, GetCampos(), GetValores(), Codigo);
            }
            catch (Exception ex)
            {
                return false;
            }

            return actualizado;
        }

        /// <summary>
        /// Queries the remote server; true only when a license with this chave exists, was created
        /// on the server's current date and still has status 'desactive'.
        /// </summary>
        public static bool VerificarLicenca(string LC)
        {
            bool check = false;
            try
            {
                string sql = "select Codigo, license_key, chave from licenses where chave = '"+EscaparSql(LC, true)+ "' and  convert(licenses.created_at, date) = convert(current_timestamp(), date) and status = 'desactive';";



                DataTable dt = Motor.MySql_Remoto.Select(sql);

                if (dt.Rows.Count > 0)
                {
                    check = true;
                }
            }
            catch (Exception ex)
            {

            }

            return check;
        }

        /// <summary>
        /// Copies one remote license row into licencas: license_key goes to licencasK and chave to
        /// licencasK2, while licencasK3 and licencasK4 get the encrypted computer id and the
        /// encrypted current company NIF. The Insert result is not used.
        /// </summary>
        static void InserirLicenca(DataTable dt,int index = 0)
        {
            try
            {
                string licenseKey = Conversor.GetString(dt.Rows[index]["chave"]);
                string Codigo = Conversor.GetString(dt.Rows[index]["license_key"]);
                List<string> campos = new List<string>();
                campos.Add("licencasK");
                campos.Add("licencasK2");
                campos.Add("licencasK3");
                campos.Add("licencasK4");

                List<object> values = new List<object>();
                values.Add(Codigo);
                values.Add(licenseKey);
                values.Add(ObteTo.Utilidades.Cryptography.RentatixCryptography.EncryptN(ComputerInfo.GetComputerId2()));
                values.Add(ObteTo.Utilidades.Cryptography.RentatixCryptography.EncryptN(Motor.Empresa.Nif));

                if (Motor.Conexao.Insert(Constante.Tabela.Licencas, campos, values))
                {

                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes a local license row whose licencasK2 is four Encrypt results joined by " - ":
        /// today's date as yyyyMMdd, then "1DEV", "30 trial" and "FATURACAO". Base64 output has no
        /// spaces, so splitting on " - ", as RecuperarLicenca does, gives back exactly the four
        /// parts.
        /// </summary>
        public static void InserirLicencaTeste()
        {
            try
            {
                // Encrypt returns a one-entry dictionary; FirstOrDefault takes that single cipher
                // text.
                string licenseKey = Encrypt(Motor.getDataActual().ToString("yyyyMMdd")).Values.FirstOrDefault();
                string Codigo = Encrypt("1DEV").Values.FirstOrDefault();
                string tipoLicenca = Encrypt("30 trial").Values.FirstOrDefault();

                string Opcao = Encrypt("FATURACAO").Values.FirstOrDefault();

                string underlineKey = $"{licenseKey} - {Codigo} - {tipoLicenca} - {Opcao}";

                string segundaLC = Conversor.GetString("PLACEHOLDER_TRIAL_LICENSE");

                // The decrypted value is encrypted again with EncryptN before it is stored in
                // licencasK.
                segundaLC = RentatixCryptography.DecryptN(segundaLC, key);

                List<string> campos = new List<string>();
                campos.Add("licencasK");
                campos.Add("licencasK2");
                campos.Add("licencasK3");
                campos.Add("licencasK4");

                List<object> values = new List<object>();
                
                values.Add(RentatixCryptography.EncryptN(segundaLC));
                   
                values.Add(underlineKey);

                // This row uses ComputerInfo.chavepc for the machine, where InserirLicenca uses
                // GetComputerId2.
                values.Add(RentatixCryptography.EncryptN(ComputerInfo.chavepc));
                
                values.Add(RentatixCryptography.EncryptN(Motor.Empresa.Nif));

                if (Motor.Conexao.Insert(Constante.Tabela.Licencas, campos, values))
                {

                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Encrypts with AES in the library defaults (CBC, PKCS7) under key2 and a fresh random IV,
        /// so the same text gives a different result each call. The output is base64 of the 16-byte
        /// IV followed by the cipher text. Example: "FATURACAO" is 9 UTF-8 bytes, padded to one
        /// 16-byte block; with the IV that is 32 bytes, or 44 base64 characters. The result is
        /// returned in a dictionary keyed by its first four characters.
        /// </summary>
        public static Dictionary<string, string> Encrypt(string plainText)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();

            using (Aes aes = Aes.Create())
            {
                aes.Key = key2;

                aes.GenerateIV();

                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

                using(MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        // Leaving these using blocks flushes the writer and lets the CryptoStream
                        // write the final padded block; ToArray must come after them, and it still
                        // works on the closed MemoryStream.
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }

                    }
                    byte[] iv = aes.IV;

                    byte[] encryptedBytes = msEncrypt.ToArray();

                    byte[] fullciphertext = new byte[+iv.Length + encryptedBytes.Length];

                    Buffer.BlockCopy(iv,0, fullciphertext, 0, iv.Length);
                    Buffer.BlockCopy(encryptedBytes, 0, fullciphertext, iv.Length, encryptedBytes.Length);

                    string result = Convert.ToBase64String(fullciphertext);

                    string indexKey = result.Substring(0, 4);

                    if (!dictionary.ContainsKey(indexKey))
                    {
                        dictionary[indexKey] = result;
                    }

                    return dictionary;
                }
            }
        }

        /// <summary>
        /// Reverses Encrypt: the first 16 bytes are taken as the IV and the rest as cipher text.
        /// There is no catch here: bad base64 throws FormatException, input under 16 bytes throws
        /// on the negative array size, and a wrong key or altered data throws
        /// CryptographicException, all reaching the caller.
        /// </summary>
        public static string Decrypt(string fullCipherText)
        {
            byte[] fullcipher = Convert.FromBase64String(fullCipherText);

            using(Aes aes = Aes.Create())
            {
                aes.Key = key2;

                byte[] iv = new byte[16];
                byte[] encrypted = new byte[fullcipher.Length - 16];

                Buffer.BlockCopy(fullcipher, 0, iv, 0, iv.Length);
                Buffer.BlockCopy(fullcipher, iv.Length, encrypted, 0, encrypted.Length);

                aes.IV = iv;

                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

                using(MemoryStream msDecrypt = new MemoryStream(encrypted))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using(StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            return srDecrypt.ReadToEnd();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the current company, goes over the local licencas rows by splitting and
        /// decrypting licencasK2, then inserts one local row for each remote license tied to the
        /// company NIF and machine key. Returns true when at least one remote license was found;
        /// any exception, including a stored value that does not decrypt, stops the whole method
        /// and returns false.
        /// </summary>
        public static bool RecuperarLicenca()
        {
            bool check = false;
            try
            {
                if (Empresa.Codigo > 0)
                {
                    // Done before the remote query below, which reads Motor.Empresa.Nif.
                    CarregarEmpresa(Empresa.Codigo);
                }

                string sqlLicencas = $"SELECT * FROM licencas;";

                DataTable dt = Conexao.Select(sqlLicencas);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string[] licencasD = Conversor.GetString(dt.Rows[i]["licencasK2"]).Split(new string[] { " - " }, StringSplitOptions.None);

                    for (int j = 0; j < licencasD.Length; j++)
                    {
                        licencasD[j] = Decrypt(licencasD[j]);

                    }

                    if (licencasD[3].Split(' ')[1] != "trial")
                    {
                        Conexao.Delete("licencas", "Codigo = " + dt.Rows[i]["Codigo"]?.ToString());
                    }

                }

                // Follows license to machine to client, keeping only licenses whose client has the
                // current NIF and whose machine has the current machine key.
                string sql = $@"
                select licenses.Codigo, license_key, chave, licenses.partner_id, licenses.developer_id from licenses
                join machines on machines.codigo = licenses.machine_id
                join clients on clients.codigo = machines.client_id
                where clients.Nif = '{EscaparSql(Motor.Empresa.Nif, true)}'  and machines.machine_id='{EscaparSql(ComputerInfo.chavepc, true)}';";



                DataTable dt1 = MySql_Remoto.Select(sql);

                if (dt1.Rows.Count > 0)
                {

                    for (int i = 0; i < dt1.Rows.Count; i++)
                    {
                        InserirLicenca(dt1, i);
                    }
                    check = true;
                }
            }
            catch
            {
            }

            return check;
        }

        /// <summary>
        /// Reads the NIF of a developer (dev true) or a partner by code from the remote server;
        /// returns the first column of the first row, or an empty string when none is found or the
        /// query fails.
        /// </summary>
        public string GetNifFornecedor(int codigo, bool dev = true)
        {
            string nif = "";

            try
            {
                string sql = $"select Nif from partners where codigo = {codigo};";

                if (dev)
                {
                    sql = $"select Nif from developers where codigo = {codigo};";
                }

                DataTable dt = new DataTable();

                dt = MySql_Remoto.Select(sql);

                if (dt.Rows.Count > 0)
                {
                    nif = Conversor.GetString(dt.Rows[0][0]);
                }
            }
            catch
            {
                
            }

            return nif;
        }

        /// <summary>
        /// Given a key, takes the first remote license created today with that chave and status
        /// 'desactive', copies it locally, then makes sure the client (by NIF) and the machine (by
        /// machine key) exist remotely, creating them as needed, and activates the license on that
        /// machine. If no such license exists, nothing happens.
        /// </summary>
        public static void EnviarDados(string LC)
        {
            try
            {
                string sql = $"select Codigo, license_key, chave, partner_id, developer_id from licenses where chave = '{EscaparSql(LC, true)}' and  convert(licenses.created_at, date) = convert(current_timestamp(), date) and status = 'desactive';";

                DataTable dt = MySql_Remoto.Select(sql);

                // Only the first row is used, both by InserirLicenca (default index 0) and for the
                // license code passed to AtivarLicenca.
                if (dt.Rows.Count > 0)                {
                    
                    InserirLicenca(dt);

                    if (Empresa.Codigo > 0)
                    {
                        CarregarEmpresa(Empresa.Codigo);
                    }

                    // The client is looked up by the current company NIF, after the company has
                    // been reloaded.
                    string sqlClient = $"select * from clients where Nif = '{EscaparSql(Empresa.Nif, true)}' ;";
                    DataTable dtClient = MySql_Remoto.Select(sqlClient);

                    if (dtClient.Rows.Count > 0)
                    {
                        // The machine is matched on machine_id alone.
                        string sqlMachines = $"select * from machines where machine_id = '{EscaparSql(ComputerInfo.chavepc, true)}' ;";
                        DataTable dtMachine = MySql_Remoto.Select(sqlMachines);

                        if (dtMachine.Rows.Count > 0)
                        {
                            AtivarLicenca(Conversor.GetNumero(dt.Rows[0]["codigo"]), Conversor.GetNumero(dtMachine.Rows[0]["codigo"]));
                        }
                        else
                        {
                            int CodMaquina = AdicionarMaquina(Conversor.GetNumero(dtClient.Rows[0]["codigo"]));
                            AtivarLicenca(Conversor.GetNumero(dt.Rows[0]["codigo"]), CodMaquina);
                        }
                    }
                    else
                    {
                        // A new client also needs a new machine; activation runs only when both
                        // inserts return a positive code.
                        int codigocliente = AdicionarCliente(dt);
                        if (codigocliente > 0)
                        {
                            int cod = AdicionarMaquina(codigocliente);
                            if (cod > 0)
                                AtivarLicenca(Conversor.GetNumero(dt.Rows[0]["codigo"]), cod);
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Inserts a remote machines row with the machine key, the client code and the Windows
        /// machine name (empty when unavailable) and returns the new code, or 0 on failure.
        /// </summary>
        private static int AdicionarMaquina(int Client_id)
        {
            int Codigo = 0;

            try
            {
                List<string> campos = new List<string>();
                campos.Add("machine_id");
                campos.Add("client_id");
                campos.Add("name");

                List<object> values = new List<object>();
                values.Add(ComputerInfo.chavepc);
                values.Add(Client_id);

                try
                {
                    values.Add(string.IsNullOrEmpty(Environment.MachineName)? "": Environment.MachineName);
                }
                catch
                {
                    values.Add("");
                }

                Codigo = Conversor.GetNumero(MySql_Remoto.InsertGetCodigo("machines", campos, values));
            }
            catch
            {
            }

            return Codigo;
        }

        /// <summary>
        /// Inserts a remote clients row copied from Motor.Empresa, with null Email and Site sent as
        /// empty strings, and returns the new code, or 0 on failure.
        /// </summary>
        private static int AdicionarCliente(DataTable dt)
        {
            int Codigo = 0;

            try
            {
                List<string> campos = new List<string>();
                campos.AddRange(new string[] {
                    "Descricao",
                    "NomeComercial",
                    "Nif",
                    "Regime",
                    "RegistoComercial",
                    "RazaoSocial",
                    "Identificador",
                    "Telefone",
                    "Email",
                    "Site",
                    "Provincia",
                    "Cidade",
                    "Rua",
                    "Edificio",
                    "status",
                });

                // Adds partner_id when positive, otherwise developer_id when positive, otherwise
                // neither; the same test at the values list keeps columns and values aligned at 15
                // or 16 entries.
                if (Conversor.GetNumero(dt.Rows[0]["partner_id"]) > 0)
                {
                    campos.Add("partner_id");
                }
                else if (Conversor.GetNumero(dt.Rows[0]["developer_id"])> 0)
                {
                    campos.Add("developer_id");
                }

                List<object> values = new List<object>();
                values.AddRange(new object[]{
                    Motor.Empresa.Descricao,
                    Motor.Empresa.NomeComercial,
                    Motor.Empresa.Nif,
                    Motor.Empresa.Regime,
                    Motor.Empresa.Registo,
                    Motor.Empresa.Razao,
                    Motor.Empresa.Identificador,
                    Motor.Empresa.Telefone,
                    string.IsNullOrEmpty(Motor.Empresa.Email)? "": Motor.Empresa.Email,
                    string.IsNullOrEmpty(Motor.Empresa.Site)? "": Motor.Empresa.Site,
                    Motor.Empresa.Provincia,
                    Motor.Empresa.Cidade,
                    Motor.Empresa.Rua,
                    Motor.Empresa.Edifico,
                    Motor.Empresa.status
                });

                if (Conversor.GetNumero(dt.Rows[0]["partner_id"]) > 0)
                    values.Add(Conversor.GetNumero(dt.Rows[0]["partner_id"]));
                else if (Conversor.GetNumero(dt.Rows[0]["developer_id"]) > 0)
                    values.Add(Conversor.GetNumero(dt.Rows[0]["developer_id"]));

                Codigo = Conversor.GetNumero(MySql_Remoto.InsertGetCodigo("clients", campos, values));

            }
            catch
            {
            }

            return Codigo;
        }

        /// <summary>
        /// Marks license v active on machine CodMaquina with the current date as issued_at; only if
        /// that update succeeds is a licensehistory row added, with the same timestamp as
        /// activated_at.
        /// </summary>
        private static void AtivarLicenca(int v, int CodMaquina)
        {
            try
            {
                List<string> campos = new List<string>();

                campos.AddRange(new string[] { "machine_id", "issued_at", "status" });

                List<object> values = new List<object>();
                DateTime dataactual = Motor.getDataActual();
                values.AddRange(new object[] { CodMaquina, dataactual, "active" });

                if (MySql_Remoto.Update("licenses", campos, values, v))
                {
                    campos = new List<string>();

                    campos.AddRange(new string[] { "license_id", "machine_id", "activated_at" });

                    values = new List<object>();
                    values.AddRange(new object[] { v, CodMaquina, dataactual });
                    MySql_Remoto.Insert("licensehistory", campos, values);
                }
            }
            catch { }
        }
    }
}
