using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace ObteTo.Utilidades.PCINFO
{
    /// <summary>
    /// Identificação desta máquina, usada nas licenças e no cabeçalho das cópias de segurança.
    /// </summary>
    public static class ComputerInfo
    {
        public static string chavepc;

        /// <summary>
        /// Resumo do processador, da placa-mãe e do disco. Onde o WMI não responde (por exemplo
        /// no Mono) usa o nome da máquina e o sistema.
        /// </summary>
        public static string GetComputerId2()
        {
            string dados = ValorWmi("Win32_Processor", "ProcessorId") + ValorWmi("Win32_BaseBoard", "SerialNumber") + ValorWmi("Win32_DiskDrive", "SerialNumber");
            if (dados == "")
                dados = Environment.MachineName + Environment.OSVersion.Platform + Environment.ProcessorCount;
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(dados));
                return BitConverter.ToString(hash, 0, 8).Replace("-", "");
            }
        }

        private static string ValorWmi(string classe, string propriedade)
        {
            try
            {
                using (ManagementObjectSearcher procura = new ManagementObjectSearcher("SELECT " + propriedade + " FROM " + classe))
                {
                    foreach (ManagementObject obj in procura.Get())
                    {
                        object valor = obj[propriedade];
                        if (valor != null)
                            return valor.ToString().Trim();
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }
    }
}
