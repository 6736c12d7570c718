/*
 * Activates a license typed into txtlc1. The click handler first checks connectivity, then
 * compares the computer's UTC date with a time server's, validates the text with
 * EmpresasRentatix.VerificarLicenca, sends it with EnviarDados, and shuts the application down.
 * The date check comes first, so no license is validated while the computer's date differs from
 * the server's. VerificarLicenca is a separate path that posts a summary as JSON to a web
 * endpoint, reads the reply into LicencaResponse and reports the outcome in message boxes.
 */
using Rentatix.comandos.Execucao;
using EvsaLin;
using ObteTo.Utilidades;
using GuerrillaNtp;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
namespace ObteTo.Inicio
{
    /// <summary>
    /// Interação lógica para frmAtivarLicenca.xam
    /// </summary>
    public partial class frmAtivarLicenca : Window
    {
        /// <summary>
        /// Both dates are written on each click; dataNtp also supplies the date shown when the
        /// clock is wrong.
        /// </summary>
        DateTime dataPC;
        DateTime dataNtp;

        public frmAtivarLicenca()
        {
            InitializeComponent();
            txtlc1.Tag = 0;
        }

        private void btnFechar_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// This handler is async void, so exceptions cannot reach a caller and the two catch blocks
        /// are the only handling.
        /// </summary>
        private async void Button_ClickAsync(object sender, RoutedEventArgs e)
        {
            try
            {
                bool checkNet = await Verificar.verificarConnexaoInternetasync();
                // Returns without any message when the connectivity check reports false.
                if (checkNet == false) return;
                try
                {
                    TimeSpan offset;
                    using (var ntp = new NtpClient("ao.pool.ntp.org", 123))
                    {
                        ntp.Timeout = TimeSpan.FromSeconds(5);
                        // Query is a synchronous call, so the window waits on it for up to the
                        // 5-second timeout. A timeout or network error lands in the inner catch
                        // below.
                        NtpPacket ntpResponse = ntp.Query();
                        offset = ntpResponse.CorrectionOffset;
                    }

                    // The server's time is the local clock shifted by the correction offset, and
                    // dataPC is read a moment later, so the two differ by about the offset. Both
                    // are UTC, so the day boundary is UTC midnight.
                    dataNtp = DateTime.UtcNow + offset;
                    dataPC = DateTime.UtcNow;

                    // The two comparisons together mean "the dates differ". Example: at 23:58 UTC
                    // with an offset of +5 minutes, dataNtp is 00:03 on the next day, so the user
                    // is asked to correct the date even though the clock is only minutes off.
                    if (dataPC.Date > dataNtp.Date || dataPC.Date < dataNtp.Date)
                    {
                        MessageBox.Show("Acerta a data do seu computador data actual:" + dataNtp.Date.ToString("dd/MM/yyyy"),
                            "Licenças", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }

                    // Only surrounding whitespace is removed before validation.
                    string LC = txtlc1.Text.Trim();
                    if (EmpresasRentatix.VerificarLicenca(LC) == false)
                    {
                        MessageBox.Show("Licença inválida.",
                            "Licenças", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                    EmpresasRentatix.EnviarDados(LC);
                    MessageBox.Show("Licença ativada com sucesso. O Aplicativo vai encerrar.",
                        "Licenças", MessageBoxButton.OK, MessageBoxImage.Information);
                    // Reached only after validation passed and EnviarDados returned without
                    // throwing.
                    Execucoes.CloseSystem();
                }
                catch
                {
                    // Any exception from the time query, the license check or EnviarDados lands
                    // here, so each of them shows this same connectivity message.
                    MessageBox.Show("Melhore a sua conexão com a internet",
                            "Licenças", MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

            }
            catch
            {

            }
        }


        
        /// <summary>
        /// Posts {"resumo": ...} as UTF-8 JSON and reports the decoded verdict only through message
        /// boxes; nothing is returned to the caller. The reply body is parsed whatever the HTTP
        /// status.
        /// </summary>
        public async Task VerificarLicenca(string resumo)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    var payload = new { resumo = resumo };
                    var json = JsonConvert.SerializeObject(payload);
                    var content = new StringContent(json, Encoding.UTF8, "application/json");

                    // endpoint para validar licença
                    var response = await client.PostAsync("http://localhost//RentatixParceiro/verificar-licenca.php", content);
                    var result = await response.Content.ReadAsStringAsync();

                    // The raw reply is also written to the console output.
                    Console.WriteLine("Retorno da API:");
                    Console.WriteLine(result);

                    // interpretar resposta JSON
                    var licenca = JsonConvert.DeserializeObject<LicencaResponse>(result);

                    // If the body is empty, DeserializeObject yields null and reading valid
                    // throws, which the catch reports as a verification error.
                    if (licenca.valid)
                    {
                        MessageBox.Show(
                            $"✅ Licença válida!\n" +
                            $"Parceiro: {licenca.partnerId}\n" +
                            $"Módulo: {licenca.modulo}\n" +
                            $"Emitida: {licenca.emitidaEm}\n" +
                            $"Expira: {licenca.expiraEm}\n" +
                            $"Dias restantes: {licenca.diasRestantes}"
                        );
                    }
                    else
                    {
                        MessageBox.Show($"❌ Licença inválida! Motivo: {licenca.error}");
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro ao verificar licença: " + ex.Message);
            }
        }

        // classe para receber resposta da API
        public class LicencaResponse
        {
            /// <summary>
            /// Property names follow the reply's JSON keys; Json.NET matches them
            /// case-insensitively when reading.
            /// </summary>
            public bool valid { get; set; }
            public string error { get; set; }
            public string partnerId { get; set; }
            public string modulo { get; set; }
            public int duracao { get; set; }
            public string emitidaEm { get; set; }
            public string expiraEm { get; set; }
            public int diasRestantes { get; set; }
        }

    }
}
