using System;
using Core.MVC;
using Main.CONTROLLERS;
using Main.MODELS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// O início como Inicio o roda: estrutura, dados default e login.
    /// </summary>
    public class InicioTests
    {
        public InicioTests() { BancoDeTeste.Garante(); }

        private static long Conta(string pSql) => Convert.ToInt64(BancoDeTeste.Escalar(pSql));

        [Fact]
        public void BancoVazioRecebeEstruturaEDadosDefaultESegundoInicioNaoAcrescentaNada()
        {
            long tabelas = Conta("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE()");
            Assert.True(tabelas >= 30);
            Assert.Equal(14, Conta("SELECT COUNT(*) FROM tparametros"));
            Assert.Equal(10, Conta("SELECT COUNT(*) FROM ttipos_mvto_caixa"));
            Assert.Equal(3, Conta("SELECT COUNT(*) FROM tcontas"));
            Assert.Equal(3, Conta("SELECT COUNT(*) FROM tusuarios"));
            Assert.Equal("CLIENTE GENERICO", BancoDeTeste.Escalar("SELECT UPPER(nome) FROM tclientes WHERE codigo = 1"));
            Assert.Equal("3", BancoDeTeste.Escalar("SELECT resposta FROM tparametros WHERE codigo = '0010'"));

            long colunas = Conta("SELECT COUNT(*) FROM information_schema.columns WHERE table_schema = DATABASE()");
            long clientes = Conta("SELECT COUNT(*) FROM tclientes");
            BancoDeTeste.IniciaComoInicio();

            Assert.Equal(tabelas, Conta("SELECT COUNT(*) FROM information_schema.tables WHERE table_schema = DATABASE()"));
            Assert.Equal(colunas, Conta("SELECT COUNT(*) FROM information_schema.columns WHERE table_schema = DATABASE()"));
            Assert.Equal(14, Conta("SELECT COUNT(*) FROM tparametros"));
            Assert.Equal(10, Conta("SELECT COUNT(*) FROM ttipos_mvto_caixa"));
            Assert.Equal(3, Conta("SELECT COUNT(*) FROM tcontas"));
            Assert.Equal(3, Conta("SELECT COUNT(*) FROM tusuarios"));
            Assert.Equal(clientes, Conta("SELECT COUNT(*) FROM tclientes"));
        }

        [Fact]
        public void LoginDeUsuarioSemeadoEntraESenhaErradaNao()
        {
            var login = new LoginController { login = "caixa", senha = "caixa" };
            Assert.True(login.Logar());
            Assert.Equal(2, login.GetUsuario().tp_usuario);

            var errado = new LoginController { login = "admin", senha = "errada" };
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
                cfg.server = "127.0.0.1:1";
                cfg.Save();
                var erro = Assert.Throws<Core.EXCEPTIONS.DatabaseException>(() => new MODEL().TentaConectar());
                Assert.True(erro.isErroGrave);
                Assert.False(new MODEL().isConectavel());
            }
            finally
            {
                cfg.server = servidor;
                cfg.Save();
            }
        }
    }
}
