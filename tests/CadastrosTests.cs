/*
 * Each test follows one screen's flow. It builds objects with the next free code, saves them
 * through the SemConfirmacao methods or the controllers' save calls, and reads them back through
 * the same list and search calls. It then removes what it created, with dependent rows removed
 * before the rows they point to. Names use distinctive word pairs that are searched for, so
 * assertions do not pick up rows from other tests or from the default data. Several checks rely on
 * names being stored in upper case and on searches ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Main.CONTROLLERS;
using Main.OBJETOS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Cadastros I: clientes (completo, rápido, lista e lista de seleção), fornecedores, estados e
    /// cidades, empresa, usuários e parâmetros, pelas chamadas que as telas fazem. As perguntas
    /// (salvar? excluir?) não abrem aqui: os testes usam as formas SemConfirmacao que elas chamam.
    /// Cada teste apaga os clientes e usuários que cria (InicioTests conta essas tabelas inteiras).
    /// </summary>
    public class CadastrosTests
    {
        /// <summary>
        /// xUnit runs this before each test; the database itself is rebuilt only once per run.
        /// </summary>
        public CadastrosTests() { BancoDeTeste.Garante(); }

        private static Cliente NovoCliente(ClienteController pController, string pNome, string pSexo = "F")
        {
            // An unsaved client with every field the save requires filled in. Sexo defaults to F,
            // which the list test's filter relies on.
            return new Cliente
            {
                codigo = pController.GetProximoCodigo(), nome = pNome, email = "cli@teste.com",
                telefone_pri = "(11) 3333-4444", sexo = pSexo, tipo = "PF", cpf_cnpj = "123.456.789-01"
            };
        }

        private static void Apaga(ClienteController pController, params Cliente[] pClientes)
        {
            // Deletes without the confirmation box.
            foreach (var cliente in pClientes)
                pController.model.MODEL_DeletaSemConfirmacao(cliente);
        }

        // Clientes / Cadastro Rápido: próximo código, salvar (campos obrigatórios), pesquisar,
        // editar, foto e cliente responsável.
        [Fact]
        public void ClienteRecebeProximoCodigoSalvaPesquisaEditaEObrigatoriosRecusam()
        {
            var controller = new ClienteController();
            var ana = NovoCliente(controller, "Ana Zuleica Quatro");
            ana.url_foto = "/fotos/ana.png";
            Assert.True(controller.SalvarCliente(ana));
            var bia = NovoCliente(controller, "Bia Zuleica Quatro");
            // Bia's code was read after ana was saved, so it is exactly one higher.
            Assert.Equal(ana.codigo + 1, bia.codigo);
            bia.cliente_resp_id = ana.id;
            Assert.True(controller.SalvarCliente(bia));

            var achados = controller.GetListClientes("zuleica quatro").Cast<Cliente>().ToList();
            // The names come back upper-cased even though they were saved in mixed case, and the
            // lower-case search still finds them.
            Assert.Equal(new[] { "ANA ZULEICA QUATRO", "BIA ZULEICA QUATRO" }, achados.Select(c => c.nome).OrderBy(n => n));

            ana.telefone_sec = "(11) 5555-6666";
            Assert.True(controller.SalvarCliente(ana));
            var lida = controller.GetClientebyId(ana.id);
            Assert.Equal("(11) 5555-6666", lida.telefone_sec);
            Assert.Equal("/fotos/ana.png", lida.url_foto);
            // The second save updated the existing row instead of inserting a new one: exactly one
            // row has ana's code.
            Assert.Equal(1, BancoDeTeste.Conta("SELECT COUNT(*) FROM tclientes WHERE codigo = " + ana.codigo));
            // Following bia's cliente_resp_id, as read back from the database, leads to ana.
            Assert.Equal(ana.id, controller.GetClientebyId(controller.GetClientebyId(bia.id).cliente_resp_id).id);

            // Sem e-mail (camposObrigatorios): a recusa mostra uma mensagem, que aqui não abre; nada é gravado.
            var semEmail = NovoCliente(controller, "Caio Sem Email", "M");
            semEmail.email = "";
            Assert.ThrowsAny<Exception>(() => controller.SalvarCliente(semEmail));
            Assert.Equal(0, BancoDeTeste.Conta("SELECT COUNT(*) FROM tclientes WHERE nome = 'Caio Sem Email'"));

            Apaga(controller, ana, bia);
        }

        // Exclusão: Deletar recusa o cliente com comanda ou horário (ForeignKey nas colunas que
        // usa) e exclui o livre; a pergunta e a recusa do genérico (codigo 1) abrem mensagens.
        [Fact]
        public void ClienteComComandaOuHorarioFicaPresoEOLivreEExcluido()
        {
            var controller = new ClienteController();
            var db = controller.model.db;
            var comComanda = NovoCliente(controller, "Dora Com Comanda");
            controller.SalvarCliente(comComanda);
            var comHorario = NovoCliente(controller, "Edu Com Horario", "M");
            controller.SalvarCliente(comHorario);
            var livre = NovoCliente(controller, "Fabi Livre");
            controller.SalvarCliente(livre);
            // Bare rows carrying only cliente_id are enough for ForeignKey to see the client as
            // referenced.
            db.Insert("tcomandas", "cliente_id", comComanda.id.ToString());
            db.Insert("thorarios", "cliente_id", comHorario.id.ToString());

            // The client with code 1 exists in the fresh database.
            Assert.Equal(1, controller.model.GetClienteByCodigo(1).codigo);
            Assert.True(db.ForeignKey(comComanda.id, "tcomandas", "cliente_id"));
            Assert.True(db.ForeignKey(comHorario.id, "thorarios", "cliente_id"));
            Assert.False(db.ForeignKey(livre.id, "tcomandas", "cliente_id"));
            Assert.False(db.ForeignKey(livre.id, "thorarios", "cliente_id"));

            // A client that nothing references is deleted and the call reports success.
            Assert.True(controller.model.MODEL_DeletaSemConfirmacao(livre));
            // Reading a deleted id returns an empty Cliente with id 0 rather than null.
            Assert.Equal(0, controller.GetClientebyId(livre.id).id);

            // The referencing rows are removed first, so the two clients can then be deleted.
            db.Delete("tcomandas", "cliente_id = " + comComanda.id);
            db.Delete("thorarios", "cliente_id = " + comHorario.id);
            Apaga(controller, comComanda, comHorario);
        }

        // Estatísticas (ComandaController chama AtualizaEstatisticas ao fechar a comanda).
        [Fact]
        public void EstatisticaDoClienteGuardaAUltimaComanda()
        {
            var controller = new ClienteController();
            var cliente = NovoCliente(controller, "Gina Estatistica");
            controller.SalvarCliente(cliente);
            // There is no statistics row before the first update, so the result is null.
            Assert.Null(controller.GetEstatistica(cliente.id));

            controller.model.AtualizaEstatisticas(cliente.id, 501, 80.5);
            controller.model.AtualizaEstatisticas(cliente.id, 502, 120.25);

            var estatistica = controller.GetEstatistica(cliente.id);
            // The second call's values win, and the row count below shows they replaced the first
            // ones rather than adding a row.
            Assert.Equal(502, estatistica.ultima_comanda_id);
            Assert.Equal(120.25, estatistica.ultimo_valor_gasto);
            // The visit date is not passed in; it is today's date.
            Assert.Equal(DateTime.Today, estatistica.ultima_visita.Date);
            Assert.Equal(1, BancoDeTeste.Conta("SELECT COUNT(*) FROM testatisticas_cliente WHERE cliente_id = " + cliente.id));
            Apaga(controller, cliente);
        }

        // ListaClientesView (Cliente.ChamaLista) e ListaParaSelecaoView.ShowLista: os trechos
        // SQL abaixo são montados como ShowLista e AtualizaDataGrid os montam, para
        // MODEL.MODEL_GetList(Type, ...).
        [Fact]
        public void ListaDeClientesEListaDeSelecaoFiltramOrdenamERespeitamOWhere()
        {
            var controller = new ClienteController();
            var um = NovoCliente(controller, "Quiteria Listagem Um");
            controller.SalvarCliente(um);
            var dois = NovoCliente(controller, "Quiteria Listagem Dois");
            controller.SalvarCliente(dois);
            // The partial, case-insensitive search finds both clients. Empty text lists everyone,
            // including code 1.
            Assert.Equal(2, controller.GetListClientes("quiteria listagem").Cast<Cliente>().Count());
            Assert.Contains(controller.GetListClientes("").Cast<Cliente>(), c => c.codigo == 1);

            string[] colunas = { "codigo", "nome" };
            // Builds an OR of LIKE conditions and drops the leading "OR". For example, Busca("AB")
            // gives " codigo like '%AB%' OR nome like '%AB%' ".
            string Busca(string pTexto) => string.Concat(colunas.Select(c => string.Format("OR {0} like '%{1}%' ", c, pTexto))).Substring(2);
            // Builds an AND clause of equalities. For example, Filtro("7") gives " AND ( codigo =
            // '7' OR nome = '7' )".
            string Filtro(string pTexto) => " AND (" + string.Concat(colunas.Select(c => string.Format("OR {0} = '{1}' ", c, pTexto))).Substring(2) + ")";

            var lista = controller.model.MODEL_GetList(typeof(Cliente), Busca("QUITERIA LISTAGEM"), null, "codigo desc");
            // Ordering by codigo descending puts dois first, because it was saved second and got
            // the higher code.
            Assert.Equal(new[] { dois.codigo, um.codigo }, lista.Cast<Cliente>().Select(c => c.codigo));

            // Busca("") becomes like '%%', which matches every row, so only the filter narrows the
            // result to a single client.
            var porCodigo = controller.model.MODEL_GetList(typeof(Cliente), Busca(""), Filtro(um.codigo.ToString()));
            Assert.Equal(um.id, Assert.IsType<Cliente>(Assert.Single(porCodigo)).id);

            // pFiltro com pWhere: o where vale para todo o filtro (o cliente é F).
            Assert.Empty(controller.model.MODEL_GetList(typeof(Cliente), Busca(""), Filtro(um.codigo.ToString()) + " AND sexo = 'M'"));
            // The delete runs after the empty-result check, so the filtered client still existed
            // when the sexo = 'M' condition excluded it.
            Apaga(controller, um, dois);
        }

        // Fornecedores: novo com próximo código, estado e cidade, documento PF/PJ, telefones,
        // validação, pesquisa, seleção e exclusão.
        [Fact]
        public void FornecedorNovoComEstadoCidadeETelefoneSalvaPesquisaEExclui()
        {
            var controller = new FornecedorController();
            // A temporary state and city give the supplier screen a known city to pick.
            var estado = new Estado { sigla = "FT", nome = "Estado Fornecedor Teste" };
            controller.estadoModel.MODEL_SalvaSemConfirmacao(estado);
            var cidade = new Cidade { estado_id = estado.id, nome = "Cidade Fornecedor Teste" };
            controller.cidadeModel.MODEL_SalvaSemConfirmacao(cidade);

            var salvos = new List<Fornecedor>();
            foreach (var (nome, tipo, documento) in new[] { ("Fornecedor Teste Um", "PJ", "12.345.678/0001-90"), ("Fornecedor Teste Dois", "PF", "123.456.789-01") })
            {
                // Novo starts a fresh supplier that already carries the next code.
                controller.Novo();
                Assert.Equal(controller.GetProximoCodigo(), controller.fornecedor.codigo);
                controller.fornecedor.nome = nome;
                controller.fornecedor.tipo = tipo;
                controller.fornecedor.cpf_cnpj = documento;
                controller.fornecedor.endereco = "Rua A, 1";
                controller.fornecedor.bairro = "Centro";
                // Assigning estado refills listCidades with that state's cities, which is why the
                // temporary city must appear there.
                controller.estado = estado;
                Assert.Contains(controller.listCidades, c => c.id == cidade.id);
                controller.cidade = controller.listCidades.First(c => c.id == cidade.id);
                // Without a phone, ValidaObjeto names the missing field, "Telefone". Once a phone
                // is set, it returns null.
                Assert.Equal("Telefone", controller.fornecedor.ValidaObjeto());
                controller.fornecedor.telefone_pri = "(11) 2222-3333";
                Assert.Null(controller.fornecedor.ValidaObjeto());
                controller.model.MODEL_SalvaSemConfirmacao(controller.fornecedor);
                salvos.Add(controller.fornecedor);
            }
            // The second supplier's code is one above the first, because each Novo ran after the
            // previous save.
            Assert.Equal(salvos[0].codigo + 1, salvos[1].codigo);

            controller.ListFornecedoresRefresh("fornecedor teste");
            Assert.Equal(2, controller.listFornecedores.Count);
            var um = controller.listFornecedores.Single(f => f.nome == "FORNECEDOR TESTE UM");
            // SetFornecedor loads the stored supplier's person type, state and city back into the
            // controller.
            controller.SetFornecedor(um);
            Assert.Equal("PJ", controller.GetTipoPessoa());
            Assert.Equal(("12.345.678/0001-90", "(11) 2222-3333"), (um.cpf_cnpj, um.telefone_pri));
            Assert.Equal((estado.id, cidade.id), (controller.estado.id, controller.cidade.id));

            foreach (var fornecedor in salvos)
                Assert.True(controller.model.MODEL_DeletaSemConfirmacao(fornecedor));
            controller.ListFornecedoresRefresh("fornecedor teste");
            Assert.Empty(controller.listFornecedores);
            // The city is deleted before its state because it holds estado_id.
            controller.cidadeModel.MODEL_DeletaSemConfirmacao(cidade);
            controller.estadoModel.MODEL_DeletaSemConfirmacao(estado);
        }

        // Estados e Cidades: a grade é gravada inteira (SalvaEstados: where " 1=1 "; SalvaCidades:
        // where do estado escolhido): linhas novas entram, alteradas mudam, retiradas saem.
        [Fact]
        public void GradesDeEstadosECidadesIncluemAlteramEExcluem()
        {
            var estados = new EstadoController();
            var lista = estados.GetListEstados();
            lista.Add(new Estado { sigla = "XA", nome = "Estado Teste Xa" });
            lista.Add(new Estado { sigla = "XB", nome = "Estado Teste Xb" });
            // The " 1=1 " scope covers every state, so the list must hold all existing states.
            // That is why it starts from GetListEstados; any state left out of it would be
            // deleted.
            estados.estadoModel.MODEL_AtualizaListaSemConfirmacao("testados", lista, " 1=1 ");
            var xa = estados.GetListEstados().Single(e => e.sigla == "XA");
            var xb = estados.GetListEstados().Single(e => e.sigla == "XB");

            var cidades = new CidadeController();
            // A newly added state has no cities yet.
            Assert.Empty(cidades.GetListCidades(xa.id));
            var deXa = new List<Cidade> { new Cidade { nome = "Cidade Xa Beta" }, new Cidade { nome = "Cidade Xa Alfa" } };
            var deXb = new List<Cidade> { new Cidade { estado_id = xb.id, nome = "Cidade Xb" } };
            foreach (var cidade in deXa)
                cidade.estado_id = xa.id;
            // Each save's scope is one state's estado_id, so writing XA's list leaves XB's cities
            // untouched.
            cidades.cidadeModel.MODEL_AtualizaListaSemConfirmacao("tcidades", deXa, " estado_id=" + xa.id + ";");
            cidades.cidadeModel.MODEL_AtualizaListaSemConfirmacao("tcidades", deXb, " estado_id=" + xb.id + ";");
            // Cities come back ordered by name: Alfa before Beta, even though Beta was inserted
            // first.
            Assert.Equal(new[] { "Cidade Xa Alfa", "Cidade Xa Beta" }, cidades.GetListCidades(xa.id).Select(c => c.nome));

            var gradeXa = cidades.GetListCidades(xa.id);
            gradeXa[0].nome = "Cidade Xa Gama";
            // Because of that ordering, gradeXa[0] is Alfa and is renamed Gama, while RemoveAt(1)
            // drops Beta. The save then updates one row and deletes the other.
            gradeXa.RemoveAt(1);
            cidades.cidadeModel.MODEL_AtualizaListaSemConfirmacao("tcidades", gradeXa, " estado_id=" + xa.id + ";");
            Assert.Equal(new[] { "Cidade Xa Gama" }, cidades.GetListCidades(xa.id).Select(c => c.nome));
            Assert.Equal(new[] { "Cidade Xb" }, cidades.GetListCidades(xb.id).Select(c => c.nome));

            // Empty lists clear both states' cities before the states themselves are removed.
            cidades.cidadeModel.MODEL_AtualizaListaSemConfirmacao("tcidades", new List<Cidade>(), " estado_id=" + xa.id + ";");
            cidades.cidadeModel.MODEL_AtualizaListaSemConfirmacao("tcidades", new List<Cidade>(), " estado_id=" + xb.id + ";");
            var semTeste = estados.GetListEstados().Where(e => e.sigla != "XA" && e.sigla != "XB").ToList();
            // Saving the full list without XA and XB deletes just those two states.
            estados.estadoModel.MODEL_AtualizaListaSemConfirmacao("testados", semTeste, " 1=1 ");
            Assert.DoesNotContain(estados.GetListEstados(), e => e.id == xa.id || e.id == xb.id);
        }

        // Empresa: a tela grava no primeiro registro (ou num novo) e o menu mostra nome e logo.
        [Fact]
        public void EmpresaGravadaApareceNoMenuPrincipal()
        {
            var controller = new EmpresaController();
            // Reuses the first company when there is one, otherwise creates a new one, so the test
            // works on a fresh database or after an earlier run.
            var empresa = controller.GetListEmpresas(null).FirstOrDefault() ?? new Empresa();
            empresa.razao_social = "Salao Teste Ltda";
            empresa.nome_fantasia = "Salao Teste";
            empresa.url_logo = "/logos/salao.png";
            controller.model.MODEL_SalvaSemConfirmacao(empresa);

            // MenuController reads the same record that the company screen saved.
            var doMenu = new MenuController().GetEmpresa();
            Assert.Equal((empresa.id, "Salao Teste", "/logos/salao.png"), (doMenu.id, doMenu.nome_fantasia, doMenu.url_logo));

            empresa.nome_fantasia = "Salao Teste Renomeado";
            controller.model.MODEL_SalvaSemConfirmacao(empresa);
            Assert.Equal("Salao Teste Renomeado", new MenuController().GetEmpresa().nome_fantasia);
            // The rename updated the same row, so only one company has this id.
            Assert.Single(controller.GetListEmpresas(null), e => e.id == empresa.id);
        }

        // Usuários: criar com nível (tp_usuario), pesquisar, entrar, trocar o nível e excluir.
        [Fact]
        public void UsuarioCriadoEntraComSeuNivelEExcluidoNaoEntraMais()
        {
            var controller = new UsuarioController();
            var caixa = new Usuario { codigo = controller.GetProximoCodigo(), nome = "Usuario Teste Caixa", login = "teste4caixa", senha = "s1", tp_usuario = 2 };
            controller.model.MODEL_SalvaSemConfirmacao(caixa);
            var profissional = new Usuario { codigo = controller.GetProximoCodigo(), nome = "Usuario Teste Profissional", login = "teste4prof", senha = "s2", tp_usuario = 1 };
            controller.model.MODEL_SalvaSemConfirmacao(profissional);
            // The codes are consecutive because each GetProximoCodigo call ran after the previous
            // save.
            Assert.Equal(caixa.codigo + 1, profissional.codigo);
            Assert.Equal(2, controller.GetListUsuarios("usuario teste").Cast<Usuario>().Count());

            var login = new LoginController { login = "teste4caixa", senha = "s1" };
            Assert.True(login.Logar());
            Assert.Equal(2, login.GetUsuario().tp_usuario);
            // The right login with the wrong password is refused.
            Assert.False(new LoginController { login = "teste4caixa", senha = "s2" }.Logar());

            caixa.tp_usuario = 0;
            controller.model.MODEL_SalvaSemConfirmacao(caixa);
            // A new login reads the changed level; the earlier LoginController kept the level it
            // loaded.
            login = new LoginController { login = "teste4caixa", senha = "s1" };
            Assert.True(login.Logar());
            Assert.Equal(0, login.GetUsuario().tp_usuario);

            foreach (var usuario in new[] { caixa, profissional })
            {
                // Deletar acts on model.usuario, so that field is set before each call.
                controller.model.usuario = usuario;
                controller.model.Deletar();
            }
            // Once the user is deleted, the login that worked before is refused.
            Assert.False(new LoginController { login = "teste4caixa", senha = "s1" }.Logar());
            Assert.Empty(controller.GetListUsuarios("usuario teste").Cast<Usuario>());
        }

        // Parâmetros: o valor é conferido pelo tipo (N número, T data/hora, S texto, U pasta)
        // antes de gravar; U troca "\" por "/".
        [Theory]
        [InlineData("N", "15", true)]
        [InlineData("N", "quinze", false)]
        [InlineData("T", "18:30", true)]
        [InlineData("T", "25:99", false)]
        [InlineData("S", "qualquer texto", true)]
        [InlineData("U", "C:/IMAGENS/", true)]
        [InlineData("U", "IMAGENS", false)]
        [InlineData("X", "15", false)]
        public void ParametroConfereValorPeloTipo(string pTipo, string pValor, bool pValido)
        {
            // For example, "25:99" is not a valid time, "IMAGENS" lacks the drive-and-slash form
            // that "C:/IMAGENS/" has, and the unknown type X is refused even with a numeric value.
            Assert.Equal(pValido, new Parametro { tipo_resposta = pTipo, resposta = pValor }.IsValido());
        }

        [Fact]
        public void ParametroEditadoEGravadoEPesquisado()
        {
            var controller = new ParametroController();
            // Searching for "agenda" finds parameter 0003, the agenda interval.
            Assert.Contains(controller.model.MODEL_GetList<Parametro>("agenda"), p => p.codigo == "0003");

            // Single: exactly one parameter matches "Pasta de Imagens".
            var pasta = controller.model.MODEL_GetList<Parametro>("Pasta de Imagens").Single();
            // The original value is kept so it can be restored at the end, because the shared
            // database outlives this test.
            string original = pasta.resposta;
            pasta.resposta = @"D:\FOTOS\SALAO\";
            // GetResposta turns every "\" into "/", giving "D:/FOTOS/SALAO/", which passes the U
            // check.
            pasta.resposta = pasta.GetResposta();
            Assert.True(pasta.IsValido());
            controller.model.MODEL_SalvaSemConfirmacao(pasta);
            // The edited record is parameter 0001, and GetParametro returns the slash form that
            // was stored.
            Assert.Equal("D:/FOTOS/SALAO/", controller.model.GetParametro("0001"));

            pasta.resposta = original;
            // Restores the original value so later tests see the default folder.
            controller.model.MODEL_SalvaSemConfirmacao(pasta);
            Assert.Equal(original, controller.model.GetParametro("0001"));
        }
    }
}
