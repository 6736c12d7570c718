/*
 * Prepares this machine for networked use of the application's MySQL database, either as server or
 * as client. The constructor reports whether Motor.Conexao treats this machine as the server and
 * shows the host's first IPv4 address. The server action opens a TCP port in the Windows firewall,
 * adds inbound discovery rules, then runs three SQL statements that let root connect from any
 * host. The client action only adds the discovery rules. Every external command goes through
 * ExecuteCommand, which runs it under cmd.exe, puts its output in lblProcesso and turns a non-zero
 * exit code into an exception.
 */
using ObteTo.Business;
using ObteTo.Database;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls;

namespace ObteTo.Inicio
{
    /// <summary>
    /// Interação lógica para frmRedeMain.xaml
    /// </summary>
    public partial class frmRedeMain : Window
    {
        /// <summary>
        /// Set once in the constructor and used only for the status text; the server action queries
        /// MaquinaServidor again.
        /// </summary>
        private bool isServer=false;
        public frmRedeMain()
        {
            InitializeComponent();         
           
             isServer = Motor.Conexao.MaquinaServidor();
            if (isServer)
            {
                lblRede.Text = "O servidor MySQL está instalado e acessível.";
            }
            else
            {
                lblRede.Text = "O servidor MySQL não está acessível ou não foi instalado.";
            }

            // Any failure resolving the host name leaves lblIp unchanged.
            try
            {
                // Obter o nome do host
                string strHostName = Dns.GetHostName();

                // Obter entrada de host correspondente ao nome de host
                IPHostEntry ipHostEntry = Dns.GetHostEntry(strHostName);

                // Exibir informações do endereço IP
                foreach (IPAddress address in ipHostEntry.AddressList)
                {
                    // Only IPv4 addresses count and the first one found is shown; returning here
                    // skips nothing because it is the constructor's last step.
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        lblIp.Text = address.ToString();
                        return;
                    }
                }
            }
            catch 
            {
                
            }


        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The window was opened with an owner that this close brings back into view.
            Owner.Show();
            Close();
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal)
                WindowState = System.Windows.WindowState.Maximized;
            else
                WindowState = System.Windows.WindowState.Normal;
        }
        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnFazerBackup_Click(object sender, RoutedEventArgs e)
        {
            try
            {            
                // Server status is rechecked at click time, so the firewall and SQL changes run
                // only where the connection reports a server.
                if (Motor.Conexao.MaquinaServidor())
                {
                    // Liberar porta no firewall
                    OpenFirewallPort(3307);

                    // Ativar descoberta de rede
                    EnableNetworkDiscovery();

                    // Permitir acesso externo ao MySQL e atualizar o usuário root
                    string command = "GRANT ALL ON *.* TO 'root'@'%' IDENTIFIED BY '" + (MySQL.Senha ?? string.Empty).Replace("\\", "\\\\").Replace("'", "''") + "' WITH GRANT OPTION;";
                    // A null MySQL.Senha becomes an empty string, and its backslashes and quotes
                    // are doubled before it is embedded in the GRANT literal; statements go
                    // through Select although they return no rows.
                    Motor.Conexao.Select(command);

                    // Atualizar host do usuário root para permitir conexões externas
                    command = "UPDATE mysql.user SET Host='%' WHERE Host='localhost' AND user='root';";
                    // Moves root's localhost entries to the '%' host so the account matches
                    // connections from other machines.
                    Motor.Conexao.Select(command);

                    // Atualizar os privilégios do MySQL
                    command = "FLUSH PRIVILEGES;";
                    // Needed because the UPDATE above edits mysql.user directly, and the server
                    // only rereads the grant tables on FLUSH PRIVILEGES.
                    Motor.Conexao.Select(command);

                    lblProcesso.Text = "Configuração concluída. Porta liberada e máquina visível na rede.";
                }
                else
                {
                    MessageBox.Show("Deve fazer a instalação do servidor ou verificar o seu funcionamento");
                }
            }
            catch (Exception ex)
            {
                // Errors from the firewall helpers already carry the failing step, e.g. "Erro ao
                // liberar a porta 3307: ..."; they stop the sequence before any SQL runs.
                lblProcesso.Text = ex.Message;
                MessageBox.Show(ex.Message);
            }

        }       
        
        /// <summary>
        /// Adds one inbound TCP allow rule through netsh, named after the port. Any failure is
        /// rethrown with the port in its message.
        /// </summary>
        private void OpenFirewallPort(int port)
        {
            try
            {
                // Everything runs on the UI thread, so only the last text assigned before the
                // click handler returns is actually displayed.
                lblProcesso.Text = $"Liberando a porta {port} no firewall...";

                string command = $"netsh advfirewall firewall add rule name=\"RentatixPort{port}\" dir=in action=allow protocol=TCP localport={port}";

                ExecuteCommand(command);

                lblProcesso.Text = $"Porta {port} liberada com sucesso no firewall.";
            }
            catch (Exception ex)
            {
                throw new Exception($"Erro ao liberar a porta {port}: {ex.Message}");
            }
        }

        /// <summary>
        /// Adds each inbound firewall rule with its own PowerShell call.
        /// </summary>
        private void EnableNetworkDiscovery()
        {
            try
            {
                lblProcesso.Text = "Ativando descoberta de rede...";

                // Lista de comandos para regras do firewall
                string[] commands = new[]
                {
        // Comandos para habilitar descoberta de rede (UDP e TCP)
        "powershell -Command \"New-NetFirewallRule -DisplayName 'Descoberta UDP 137' -Direction Inbound -Protocol UDP -LocalPort 137 -Action Allow\"",
        "powershell -Command \"New-NetFirewallRule -DisplayName 'Descoberta UDP 138' -Direction Inbound -Protocol UDP -LocalPort 138 -Action Allow\"",
        "powershell -Command \"New-NetFirewallRule -DisplayName 'Descoberta TCP 139' -Direction Inbound -Protocol TCP -LocalPort 139 -Action Allow\"",
        "powershell -Command \"New-NetFirewallRule -DisplayName 'Descoberta TCP 445' -Direction Inbound -Protocol TCP -LocalPort 445 -Action Allow\"",
        "powershell -Command \"New-NetFirewallRule -DisplayName 'Descoberta UDP 1900' -Direction Inbound -Protocol UDP -LocalPort 1900 -Action Allow\"",
        "powershell -Command \"New-NetFirewallRule -DisplayName 'Descoberta TCP 2869' -Direction Inbound -Protocol TCP -LocalPort 2869 -Action Allow\"",
        "powershell -Command \"New-NetFirewallRule -DisplayName 'Descoberta UDP 5355' -Direction Inbound -Protocol UDP -LocalPort 5355 -Action Allow\"",
        "powershell -Command \"New-NetFirewallRule -DisplayName 'Descoberta UDP 3702' -Direction Inbound -Protocol UDP -LocalPort 3702 -Action Allow\"",
    };

                // Each rule runs in its own try, so one failing command only writes its error to
                // lblProcesso and the rest still run; the success text afterwards replaces that
                // error.
                foreach (var command in commands)
                {
                    try
                    {
                        ExecuteCommand(command);
                    }
                    catch(Exception ex)
                    {
                        lblProcesso.Text = ex.Message;
                    }
                }

                lblProcesso.Text = "Descoberta de rede ativada com sucesso.";
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao ativar descoberta de rede: " + ex.Message);
            }
        }


        /// <summary>
        /// Runs one command line through cmd.exe /C with no window and with both output streams
        /// captured.
        /// </summary>
        private void ExecuteCommand(string command)
        {
            // Configura o processo de execução
            ProcessStartInfo processStartInfo = new ProcessStartInfo("cmd.exe", $"/C {command}")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            using (Process process = Process.Start(processStartInfo))
            {
                // Lê as saídas padrão e de erro do comando
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();

                // Aguarda o término da execução do comando
                process.WaitForExit();

                // Verifica se houve erro na execução do comando
                if (process.ExitCode != 0)
                {
                    // A non-zero exit turns the captured error text into the exception message
                    // that callers prefix and show.
                    throw new Exception($"Erro ao executar comando: {error}");
                }

                // On success the command's output replaces whatever progress text the caller had
                // set.
                lblProcesso.Text = output;
            }
        }

        /// <summary>
        /// Client setup only adds the discovery rules; it changes no port or database settings.
        /// </summary>
        private void btnRestaurarBackup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
               
                // Ativar descoberta de rede
                EnableNetworkDiscovery();

                lblProcesso.Text = "Máquina configurada como cliente e visível na rede.";
            }
            catch (Exception ex)
            {
                // A discovery failure is shown both in the label and in a message box.
                lblProcesso.Text = ex.Message;
                MessageBox.Show(ex.Message);
            }
        }
    }
}
