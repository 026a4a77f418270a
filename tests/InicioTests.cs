/*
 * Tests the startup code: the structure and default rows it creates, login with the seeded users,
 * and failure on a server that cannot be reached. BancoDeTeste.Garante runs before each test so
 * the database exists, and IniciaComoInicio runs the startup a second time to show that it adds
 * nothing. The server test changes the saved MySQL settings and puts the old server back in a
 * finally block, so the tests after it can still connect.
 */
using System;
using Core.MVC;
using Main.CONTROLLERS;
using Main.MODELS;
using Main.OBJETOS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// O início como Inicio o roda: estrutura, dados default e login.
    /// </summary>
    public class InicioTests
    {
        public InicioTests() { BancoDeTeste.Garante(); }

        [Fact]
        public void BancoVazioRecebeEstruturaEDadosDefaultESegundoInicioNaoAcrescentaNada()
        {
            // These are the tables that startup fills with default rows. The test counts their
            // rows before and after a second startup.
            string[] tabelasDefault = { "tparametros", "ttipos_mvto_caixa", "tcontas", "tusuarios", "tclientes" };
            long tabelas = BancoDeTeste.Conta("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE()");
            long colunas = BancoDeTeste.Conta("SELECT COUNT(*) FROM information_schema.columns WHERE table_schema = DATABASE()");
            // The table count is only checked against a lower limit, 30, while the fixed default
            // rows below are checked against exact counts.
            Assert.True(tabelas >= 30);
            Assert.Equal(14, BancoDeTeste.Conta("SELECT COUNT(*) FROM tparametros WHERE codigo BETWEEN '0001' AND '0014'"));
            Assert.Equal(10, BancoDeTeste.Conta("SELECT COUNT(*) FROM ttipos_mvto_caixa WHERE codigo BETWEEN 1 AND 10"));
            Assert.Equal(3, BancoDeTeste.Conta("SELECT COUNT(*) FROM tcontas WHERE codigo BETWEEN 1 AND 3"));
            Assert.Equal(3, BancoDeTeste.Conta("SELECT COUNT(*) FROM tusuarios WHERE login IN ('admin', 'profissional', 'caixa')"));
            Assert.Equal("CLIENTE GENERICO", BancoDeTeste.Escalar("SELECT UPPER(nome) FROM tclientes WHERE codigo = 1"));
            Assert.Equal("3", BancoDeTeste.Escalar("SELECT resposta FROM tparametros WHERE codigo = '0010'"));
            // The row counts are taken in the order of tabelasDefault, so the array compare after
            // the second startup matches them table by table.
            var antes = Array.ConvertAll(tabelasDefault, t => BancoDeTeste.Conta("SELECT COUNT(*) FROM " + t));

            BancoDeTeste.IniciaComoInicio();

            // The table and column counts from the first startup must match after the second one,
            // so a rerun creates no new tables or columns.
            Assert.Equal(tabelas, BancoDeTeste.Conta("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE()"));
            Assert.Equal(colunas, BancoDeTeste.Conta("SELECT COUNT(*) FROM information_schema.columns WHERE table_schema = DATABASE()"));
            Assert.Equal(antes, Array.ConvertAll(tabelasDefault, t => BancoDeTeste.Conta("SELECT COUNT(*) FROM " + t)));
        }

        [Fact]
        public void LoginDeUsuarioSemeadoEntraESenhaErradaNao()
        {
            // The seeded user caixa logs in with the password caixa and has user type 2.
            var login = new LoginController { login = "caixa", senha = "caixa" };
            Assert.True(login.Logar());
            Assert.Equal(2, login.GetUsuario().tp_usuario);

            var errado = new LoginController { login = "admin", senha = "errada" };
            // After a wrong password, GetUsuario returns null and not a partly filled user.
            Assert.False(errado.Logar());
            Assert.Null(errado.GetUsuario());
        }

        [Fact]
        public void ServidorQueNaoRespondeDaErroGraveAoConectar()
        {
            var cfg = new Core.AppConfig.Mysql();
            string servidor = cfg.server;
            try
            {
                // The server is pointed at an address the test expects no answer from. Save writes
                // it to the stored settings, because new MODEL objects read the server from there.
                cfg.server = "127.0.0.1:1";
                cfg.Save();
                // TentaConectar throws a DatabaseException marked as grave, while isConectavel and
                // AbreServidor report the same failure as false instead of throwing.
                var erro = Assert.Throws<Core.EXCEPTIONS.DatabaseException>(() => new MODEL().TentaConectar());
                Assert.True(erro.isErroGrave);
                Assert.False(new MODEL().isConectavel());
                Assert.False(new MODEL().AbreServidor());
            }
            finally
            {
                // The saved server is put back even if an assertion fails, so the tests that run
                // later can still connect.
                cfg.server = servidor;
                cfg.Save();
            }
        }

        // Pasta que começa pela barra (Linux) ou por \\ (pasta de rede) também é pasta.
        [Fact]
        public void ParametroDePastaQueComecaPelaBarraEValido()
        {
            // Type U marks a folder answer. A path starting with a slash and a UNC path starting
            // with two backslashes both pass IsValido.
            Assert.True(new Parametro { tipo_resposta = "U", resposta = "/srv/imagens" }.IsValido());
            Assert.True(new Parametro { tipo_resposta = "U", resposta = @"\\servidor\imagens" }.IsValido());
        }
    }
}
