/*
 * Prepares the one database that all tests share. It writes the connection settings to the
 * config.ini section read by Mysql, drops the test database, then runs the program's own start-up
 * steps to rebuild the structure and default data. It also provides raw SQL helpers and factories
 * that save a client, professional or service with the next free code. Server, user, password and
 * database name come from environment variables, with local defaults when those are unset. Tests
 * run one at a time because the assembly attribute disables parallel runs.
 */
using System;
using Core.AppConfig;
using Core.MVC;
using Main.MODELS;
using Main.MODELS._Cadastros;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Aponta as configurações do Mysql para o banco de teste (servidor e usuário vindos de
    /// tests/run), apaga o banco e roda o início como Inicio o roda: conecta, estrutura e dados
    /// default. Todos os testes partem desse banco.
    /// </summary>
    public class BancoDeTeste
    {
        /// <summary>
        /// Read once when the class loads, so every test in the run uses the same database name.
        /// </summary>
        public static readonly string BANCO = Environment.GetEnvironmentVariable("SALAO_TESTE_BANCO") ?? "salao_teste";
        /// <summary>
        /// Static, and set only by Garante after every setup step succeeds, so a failed setup is
        /// tried again by the next test. Because tests run serially, no lock guards this flag.
        /// </summary>
        private static bool iniciado;

        public static void Configura()
        {
            // Save writes only this settings section and keeps the others in config.ini. Every
            // later new Mysql() in the program and in these helpers reads these values.
            new Mysql
            {
                server = Environment.GetEnvironmentVariable("SALAO_TESTE_SERVIDOR") ?? "localhost",
                uid = Environment.GetEnvironmentVariable("SALAO_TESTE_USUARIO") ?? "root",
                password = Environment.GetEnvironmentVariable("SALAO_TESTE_SENHA") ?? "",
                database = BANCO,
                isCliente = true
            }.Save();
        }

        public static void Executa(string pSql)
        {
            var cfg = new Mysql();
            // The connection string names no database, so the DROP DATABASE in Garante works even
            // when the test database does not exist.
            using var conexao = new MySqlConnection($"Server={cfg.server};User ID={cfg.uid};Password={cfg.password}");
            conexao.Open();
            using var comando = new MySqlCommand(pSql, conexao);
            comando.ExecuteNonQuery();
        }

        public static object Escalar(string pSql)
        {
            var cfg = new Mysql();
            // Settings are read again on every call, so this always follows what Configura saved.
            // Unlike Executa, it connects to the test database itself.
            using var conexao = new MySqlConnection($"Server={cfg.server};User ID={cfg.uid};Password={cfg.password};Database={BANCO}");
            conexao.Open();
            using var comando = new MySqlCommand(pSql, conexao);
            return comando.ExecuteScalar();
        }

        public static long Conta(string pSql) => Convert.ToInt64(Escalar(pSql));

        public static Cliente NovoCliente(string pNome)
        {
            var model = new ClienteModel();
            // The code comes from GetProximoCodigo before saving, so back-to-back calls get
            // consecutive codes.
            var cliente = new Cliente { codigo = model.GetProximoCodigo(), nome = pNome };
            model.MODEL_SalvaSemConfirmacao(cliente);
            return cliente;
        }

        public static Profissional NovoProfissional(string pNome)
        {
            var model = new ProfissionalModel();
            // Created as active.
            var profissional = new Profissional { codigo = model.GetProximoCodigo(), nome = pNome, ativo = 1 };
            model.MODEL_SalvaSemConfirmacao(profissional);
            return profissional;
        }

        public static Servico NovoServico(string pDescricao, float pValor = 50)
        {
            var model = new ServicoModel();
            var servico = new Servico { codigo = model.GetProximoCodigo(), descricao = pDescricao, valor = pValor, taxa_comissao = 10 };
            model.MODEL_SalvaSemConfirmacao(servico);
            return servico;
        }

        /// <summary>
        /// Os passos de Inicio.IniciaExecucao depois do servidor local.
        /// </summary>
        public static void IniciaComoInicio()
        {
            // The order matters: connect first, then create or update the structure, then let
            // DadosDefault fill the default rows into those tables.
            var model = new MODEL();
            model.TentaConectar();
            model.AtualizandoEstrutura();
            new DadosDefault();
        }

        /// <summary>
        /// Banco novo, uma vez por execução dos testes.
        /// </summary>
        public static void Garante()
        {
            if (iniciado) return;
            Configura();
            // The database is dropped before start-up so that structure and default data are
            // rebuilt from nothing. IF EXISTS keeps a first run, when there is no database yet,
            // from failing.
            Executa("DROP DATABASE IF EXISTS " + BANCO);
            IniciaComoInicio();
            iniciado = true;
        }
    }
}
