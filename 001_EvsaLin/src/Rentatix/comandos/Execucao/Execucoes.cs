using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;

namespace Rentatix.comandos.Execucao
{
    /// <summary>
    /// static public class para verificar as execucaoes.
    /// </summary>
    static public class Execucoes
    {
        /// <summary>
        /// Verifica se outra instancia do sistema ja esta em execucao para o mesmo utilizador.
        /// </summary>
        public static bool CheckdExecucaoSystem
        {
            get
            {
                return _CheckdExecucaoSystem();
            }
        }

        /// <summary>
        /// A second instance is reported only when another process with the same name has the same
        /// owner. The mutex name is per user (fixed id plus SID), but whether it was newly created
        /// is not checked.
        /// </summary>
        private static bool _CheckdExecucaoSystem()
        {
            string instanceIdentifier = string.Format("{0}_{1}", "A403A6EB-6472-4B42-B5C1-C0E06F9F25B3", WindowsIdentity.GetCurrent().User); 

            using (Mutex mutex = new Mutex(true, instanceIdentifier))
            {
                Process processo = Process.GetCurrentProcess();

                // Verificar se existe outra instancia em execução com o mesmo nome
                bool outroProcessoExiste = Process.GetProcessesByName(processo.ProcessName)
                    .Any(p => p.Id != processo.Id && GetProcessOwner(p.Id) == GetProcessOwner(processo.Id));

                if (outroProcessoExiste)
                {
                    // O aplicativo já está em execução.
                    mutex.ReleaseMutex();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// close the system
        /// </summary>
        public static void CloseSystem()
        {
            try
            {
                Process processo = Process.GetCurrentProcess();
                // Kill ends the process at once, so no form closing handlers run.
                processo.Kill();
            }
            catch { }
        }
        /// <summary>
        /// restart the system.
        /// </summary>
        public static void RestartSystem()
        {
            try
            {
                // The new instance is started before this one is killed. If Start throws, the
                // current instance keeps running.
                Process.Start(Application.ExecutablePath); // to start new instance of application
                CloseSystem();
            }
            catch { }
        }

        /// <summary>
        /// obter o dono do processo.
        /// </summary>
        /// <param name="processId">id do processo</param>
        /// <returns>string</returns>
        private static string GetProcessOwner(int processId)
        {

            try
            {
                string query = "Select * From Win32_Process Where ProcessID = " + processId;
                var searcher = new ManagementObjectSearcher(query);

                var processList = searcher.Get();
                foreach (ManagementObject obj in processList)
                {
                    string[] argList = new string[] { string.Empty, string.Empty };
                    // GetOwner fills argList with the user name first and the domain second, and
                    // returns 0 on success.
                    int returnVal = Convert.ToInt32(obj.InvokeMethod("GetOwner", argList));
                    if (returnVal == 0)
                    {
                        // return DOMAIN\user
                        return argList[1] + "\\" + argList[0];
                    }
                }
                return "NO OWNER";
            }

            catch
            {
                return "NO OWNER";
            }
        }
    }
}
