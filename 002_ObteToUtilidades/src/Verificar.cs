using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ObteTo.Utilidades
{
    /// <summary>
    /// Validações dos formulários.
    /// </summary>
    public static class Verificar
    {
        /// <summary>
        /// camposNaoPreenchidos: os nomes dos campos em falta, cada um seguido de vírgula. Com
        /// algum em falta mostra a lista e devolve false.
        /// </summary>
        public static bool CaposObrigatorios(string camposNaoPreenchidos)
        {
            if (string.IsNullOrWhiteSpace(camposNaoPreenchidos))
                return true;
            System.Windows.Forms.MessageBox.Show("Preencha os campos obrigatórios: " + camposNaoPreenchidos.TrimEnd(',', ' ').Replace(",", ", "), "Campos obrigatórios",
                System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            return false;
        }

        public static bool validarEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && Regex.IsMatch(email.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Se alguma interface de rede, fora a de loopback, está ligada.
        /// </summary>
        public static Task<bool> verificarConnexaoInternetasync()
        {
            return Task.Run(() => NetworkInterface.GetIsNetworkAvailable());
        }
    }

    /// <summary>
    /// Ficheiros de texto de configuração (por exemplo o nome do servidor).
    /// </summary>
    public static class Directorio
    {
        /// <summary>
        /// O texto do ficheiro, sem espaços nas pontas; vazio quando o ficheiro não existe.
        /// </summary>
        public static string txt_LerArquivo(string ficheiro)
        {
            try
            {
                return System.IO.File.Exists(ficheiro) ? System.IO.File.ReadAllText(ficheiro).Trim() : "";
            }
            catch (System.Exception)
            {
                return "";
            }
        }

        public static void txt_GravarArquivo(string ficheiro, string texto)
        {
            System.IO.File.WriteAllText(ficheiro, texto);
        }
    }
}
