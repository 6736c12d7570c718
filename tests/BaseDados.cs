using System;
using System.Globalization;
using System.Threading;
using EvsaLin;
using ObteTo.Business;
using ObteTo.Database;

namespace BackEnd.Tests
{
    /// <summary>
    /// Aponta as Definicoes para o MariaDB local (127.0.0.1:3306, utilizador de teste) e uma base
    /// nova, criada como o programa a cria (Controller.CriarTabelas) e, se pedido, com os dados
    /// padrão (BdGerador.Executar). Os testes correm com a configuração regional portuguesa dos
    /// postos onde o programa trabalha (datas dd/MM/aaaa, vírgula decimal).
    /// </summary>
    public static class BaseDados
    {
        static BaseDados()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("pt-PT");
        }

        public static MySQL Nova(bool dadosPadrao = false)
        {
            Configurar("teste_" + Guid.NewGuid().ToString("N").Substring(0, 12));
            Motor.Conexao.CREATE_DATABASE(Definicoes.BancoDadosNome);
            Controller.CriarTabelas();
            if (dadosPadrao)
                BdGerador.Executar();
            return Motor.Conexao;
        }

        public static void Configurar(string banco)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("pt-PT");
            Definicoes.ServidorBD = "127.0.0.1";
            Definicoes.PortaBanco = Environment.GetEnvironmentVariable("TEST_DB_PORT") ?? "3306";
            Definicoes.UsuarioBD = Environment.GetEnvironmentVariable("TEST_DB_USER") ?? "app";
            Definicoes.SenhaBanco = Environment.GetEnvironmentVariable("TEST_DB_PASS") ?? "apppass";
            Definicoes.BancoDadosNome = banco;
            Motor.Conexao.ConfigurarStringConexao();
        }
    }
}
