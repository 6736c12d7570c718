using System;
using ObteTo.Database;

namespace BackEnd.Tests
{
    /// <summary>
    /// Aponta as Definicoes para o MariaDB local (127.0.0.1:3306, utilizador de teste) e uma base
    /// nova, com o esquema criado pelo GerardorBD.
    /// </summary>
    public static class BaseDados
    {
        public static MySQL Nova()
        {
            Definicoes.ServidorBD = "127.0.0.1";
            Definicoes.PortaBanco = "3306";
            Definicoes.UsuarioBD = Environment.GetEnvironmentVariable("TEST_DB_USER") ?? "app";
            Definicoes.SenhaBanco = Environment.GetEnvironmentVariable("TEST_DB_PASS") ?? "apppass";
            Definicoes.BancoDadosNome = "teste_" + Guid.NewGuid().ToString("N").Substring(0, 12);
            MySQL conexao = new MySQL();
            conexao.ConfigurarStringConexao();
            conexao.CREATE_DATABASE(Definicoes.BancoDadosNome);
            new GerardorBD().CriarTabelas(Definicoes.BancoDadosNome);
            return conexao;
        }
    }
}
