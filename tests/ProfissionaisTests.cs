/*
 * Tests the second set of registration screens through the controllers and models they call:
 * professionals, professions, services, the services each professional offers, client portfolios
 * and service packages. NovoProfissional and NovosServicos create rows the way the screens do, and
 * each test marks its rows with a short prefix so that the searches in its assertions match only
 * its own data. Where a screen asks for confirmation, the test calls the SemConfirmacao form or
 * the database helper that runs after the answer. The checks on foreign keys call db.ForeignKey
 * directly to show when a delete would be refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Servicos;
using Main.MODELS._Cadastros;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Cadastros II: profissionais, serviços, serviços do profissional, carteira de clientes e
    /// pacotes, pelos controllers e models que as telas chamam. Onde a tela pergunta antes de
    /// gravar ou excluir, o teste chama o que está por baixo da pergunta.
    /// </summary>
    public class ProfissionaisTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the database check runs before each one.
        /// </summary>
        public ProfissionaisTests() { BancoDeTeste.Garante(); }

        /// <summary>
        /// Como a tela monta o profissional novo: código do GetProximoCodigo e os obrigatórios.
        /// </summary>
        private static Profissional NovoProfissional(ProfissionalController pController, string pNome)
        {
            // The code comes from GetProximoCodigo at the time of the call, so each professional
            // created in a row gets the next code. The other fields are filled only so that
            // SalvarProfissional accepts the record.
            var prof = new Profissional { codigo = pController.GetProximoCodigo(), nome = pNome, tipo = "PF", estado_id = 1, cidade_id = 1, endereco = "Rua A", telefone_pri = "5511" };
            // The test relies on the save to fill in prof.id, which later steps use as the foreign
            // key.
            Assert.True(pController.SalvarProfissional(prof));
            return prof;
        }

        /// <summary>
        /// Como a grade de serviços grava: a lista inteira com as linhas novas.
        /// </summary>
        private static List<Servico> NovosServicos(params string[] pDescricoes)
        {
            var controller = new ServicoController();
            // Passing null as the search text returns every service, so the save below rewrites
            // the whole list with the new rows added.
            var lista = controller.GetListServicos(null);
            long codigo = controller.GetProximoCodigo();
            // Codes are numbered on from the next free code in the order of the descriptions, so
            // with a next code of 40 and three descriptions the codes are 40, 41 and 42.
            var novos = pDescricoes.Select((d, i) => new Servico { codigo = codigo + i, descricao = d }).ToList();
            lista.AddRange(novos);
            Assert.True(new ServicoModel().MODEL_AtualizaListaSemConfirmacao("tservicos", lista));
            return novos;
        }

        [Fact]
        public void ProfissionalNovoGanhaProximoCodigoFicaAtivoEInativarEReativarTrocamDeLista()
        {
            var controller = new ProfissionalController();
            var ana = NovoProfissional(controller, "Prf5 Ana");
            // Once Ana is saved, the next code is one above hers.
            Assert.Equal(ana.codigo + 1, controller.GetProximoCodigo());
            NovoProfissional(controller, "Prf5 Bia");

            // The search text prf5 matches names saved as Prf5, and the names come back in upper
            // case.
            Assert.Equal(new[] { "PRF5 ANA", "PRF5 BIA" }, controller.GetListProfissionais("prf5").Select(p => p.nome).OrderBy(n => n));

            // Inativar: a tela troca ativo no objeto selecionado e grava.
            ana.ativo = 0;
            Assert.True(controller.SalvarProfissional(ana));
            Assert.Equal(new[] { "PRF5 BIA" }, controller.GetListProfissionais("prf5").Select(p => p.nome));
            Assert.Equal(new[] { "PRF5 ANA" }, controller.GetListProfissionaisInativos("prf5").Select(p => p.nome));

            // Reativar Profissional: a mesma tela sobre a lista de inativos.
            var inativa = controller.GetListProfissionaisInativos("prf5").Single();
            inativa.ativo = 1;
            Assert.True(controller.SalvarProfissional(inativa));
            Assert.Empty(controller.GetListProfissionaisInativos("prf5"));
            // The count with ativo = 1 confirms in the table that reactivating updated Ana's own
            // row and did not add a new one.
            Assert.Equal(1, BancoDeTeste.Conta("SELECT COUNT(*) FROM tprofissionais WHERE nome = 'Prf5 Ana' AND ativo = 1"));
        }

        [Fact]
        public void ProfissoesDaGradeGravamPesquisamEExcluem()
        {
            // CadastroProfissaoView: cada linha da grade gravada, a busca e a exclusão da selecionada.
            var model = new ProfissaoModel();
            var manicure = new Profissao { descricao = "Manicure P5" };
            foreach (var profissao in new[] { manicure, new Profissao { descricao = "Cabeleireira P5" } })
            {
                // Salva saves whatever the profession property holds, so the property has to be
                // set before each call.
                model.profissao = profissao;
                model.Salva();
            }
            manicure.descricao = "Manicure e Pedicure P5";
            model.profissao = manicure;
            // The same manicure object is saved again after the edit. The count of 2 below shows
            // this updated its row instead of adding a third one.
            model.Salva();

            // The search for Pedicure P5 finds only the renamed profession, so the new description
            // was saved.
            Assert.Equal(new[] { "Manicure e Pedicure P5" }, model.GetListProfissoes("Pedicure P5").Select(p => p.descricao));
            Assert.Equal(2, model.GetListProfissoes("P5").Count);

            // Deleting the manicure profession leaves only the other one that this test created.
            model.Deleta(manicure);
            Assert.Equal(new[] { "Cabeleireira P5" }, model.GetListProfissoes("P5").Select(p => p.descricao));
        }

        [Fact]
        public void ExcluirProfissionalLevaSeusServicosERecusaComHorarioOuComanda()
        {
            var controller = new ProfissionalController();
            var model = new ProfissionalModel();
            var servico = NovosServicos("prx5 corte exclusao").Single();
            var livre = NovoProfissional(controller, "Prx5 Exclui");
            var comHorario = NovoProfissional(controller, "Prx5 Com Horario");
            var comComanda = NovoProfissional(controller, "Prx5 Com Comanda");
            // Only the professional named livre gets a service link. The other two get a schedule
            // row and an order item, so each of them is blocked by one table.
            model.SetServico(new ServicosProfissional { profissional_id = livre.id, servico_id = servico.id, ativo = 1 });
            BancoDeTeste.Escalar("INSERT INTO thorarios (profissional_id) VALUES (" + comHorario.id + ")");
            BancoDeTeste.Escalar("INSERT INTO titens_comanda (profissional_id, servico_id) VALUES (" + comComanda.id + ", " + servico.id + ")");

            // As recusas de ProfissionalModel.Deleta.
            Assert.False(model.db.ForeignKey(livre.id, "titens_comanda", "profissional_id"));
            Assert.False(model.db.ForeignKey(livre.id, "thorarios", "profissional_id"));
            Assert.True(model.db.ForeignKey(comHorario.id, "thorarios", "profissional_id"));
            Assert.True(model.db.ForeignKey(comComanda.id, "titens_comanda", "profissional_id"));

            // Depois da confirmação: o profissional e os vínculos com serviços.
            Assert.True(model.db.ForeignKeyDeleteCascade(livre.id, "tprofissionais", "id", "tservicos_profissional", "profissional_id"));
            Assert.Equal(0, BancoDeTeste.Conta("SELECT COUNT(*) FROM tprofissionais WHERE id = " + livre.id));
            Assert.Equal(0, BancoDeTeste.Conta("SELECT COUNT(*) FROM tservicos_profissional WHERE profissional_id = " + livre.id));
        }

        [Fact]
        public void GradeDeServicosGravaComoListaEExclusaoERecusadaEnquantoUsada()
        {
            var controller = new ServicoController();
            var novos = NovosServicos("srv5 escova", "srv5 hidratacao", "srv5 manicure");
            // After three new services the next code is one above the last of them.
            Assert.Equal(novos[2].codigo + 1, controller.GetProximoCodigo());
            Assert.Equal(new[] { "SRV5 ESCOVA", "SRV5 HIDRATACAO", "SRV5 MANICURE" }, controller.GetListServicos("srv5").Select(s => s.descricao).OrderBy(d => d));

            // Edição na grade e nova gravação da lista: atualiza sem duplicar.
            var lista = controller.GetListServicos(null);
            lista.Single(s => s.id == novos[0].id).descricao = "srv5 escova longa";
            Assert.True(new ServicoModel().MODEL_AtualizaListaSemConfirmacao("tservicos", lista));
            Assert.Equal(new[] { "SRV5 ESCOVA LONGA", "SRV5 HIDRATACAO", "SRV5 MANICURE" }, controller.GetListServicos("srv5").Select(s => s.descricao).OrderBy(d => d));

            // As recusas de ServicoModel.Deleta: usado por profissional, usado em comanda, livre.
            var model = new ServicoModel();
            var prof = NovoProfissional(new ProfissionalController(), "Srv5 Usa Servico");
            // Service 0 is linked to a professional and service 1 is used in an order item, so
            // only service 2 has no reference.
            new ProfissionalModel().SetServico(new ServicosProfissional { profissional_id = prof.id, servico_id = novos[0].id, ativo = 1 });
            BancoDeTeste.Escalar("INSERT INTO titens_comanda (servico_id) VALUES (" + novos[1].id + ")");
            Assert.True(model.db.ForeignKey(novos[0].id, "tservicos_profissional", "servico_id"));
            Assert.True(model.db.ForeignKey(novos[1].id, "titens_comanda", "servico_id"));
            Assert.False(model.db.ForeignKey(novos[2].id, "titens_comanda", "servico_id"));
            Assert.False(model.db.ForeignKey(novos[2].id, "tservicos_profissional", "servico_id"));
            // Service 2 is the only one with no references, so it is deleted straight from
            // tservicos.
            Assert.True(model.db.Delete("tservicos", "id = " + novos[2].id));
            Assert.Equal(new[] { "SRV5 ESCOVA LONGA", "SRV5 HIDRATACAO" }, controller.GetListServicos("srv5").Select(s => s.descricao).OrderBy(d => d));
        }

        [Fact]
        public void ServicosDoProfissionalGravamTaxaEAtivoQueAComissaoEAComandaUsam()
        {
            var controller = new ServicosProfissionalController();
            var model = new ProfissionalModel();
            var prof = NovoProfissional(new ProfissionalController(), "Tx5 Taxas");
            var servicos = NovosServicos("tx5 luzes", "tx5 progressiva");
            // The service's own commission rate is written straight into the table after the
            // service was created, so the objects the test holds do not have it.
            BancoDeTeste.Escalar("UPDATE tservicos SET taxa_comissao = 5 WHERE id = " + servicos[1].id);
            Assert.Contains(prof.id, controller.GetListProfissionais("tx5 taxas").Cast<Profissional>().Select(p => p.id));

            // Adicionar (ativo 1) e salvar: cada linha da grade vira um vínculo.
            foreach (var servico in servicos)
            {
                var linha = new AuxServicosProfissional();
                // SetServicoProfissional fills the row from the professional and the service, and
                // GetParente gives the link record that SetServico saves.
                linha.SetServicoProfissional(prof, servico);
                linha.ativo = 1;
                Assert.True(model.SetServico(linha.GetParente()));
            }

            var grade = controller.GetListServicosProfissional(prof);
            Assert.Equal(new[] { "TX5 LUZES", "TX5 PROGRESSIVA" }, grade.Select(g => g.servico.descricao).OrderBy(d => d));
            Assert.All(grade, g => Assert.Equal(prof.id, g.profissional.id));

            // Taxa própria num serviço, o outro desativado; nova gravação atualiza pelos ids.
            grade.Single(g => g.servico_id == servicos[0].id).taxa_comissao = 12.5;
            // isAtivo is set to false on the second link, so it drops out of the lookups by
            // service further down.
            grade.Single(g => g.servico_id == servicos[1].id).isAtivo = false;
            foreach (var linha in grade)
                Assert.True(model.SetServico(linha.GetParente()));

            // Saving the grid a second time still leaves 2 links, because each row already has an
            // id and is updated.
            Assert.Equal(2, BancoDeTeste.Conta("SELECT COUNT(*) FROM tservicos_profissional WHERE profissional_id = " + prof.id));
            // For the first service the rate set on the link, 12.5, is the one returned.
            Assert.Equal(12.5, model.GetPercentualComissao(prof, servicos[0]));
            // For the second service the expected 5 is the rate written into tservicos above. The
            // service is loaded again so that it carries that rate.
            Assert.Equal(5.0, model.GetPercentualComissao(prof, new ServicoModel().GetServicoById(servicos[1].id)));
            // Sem SetProfissional, FazEsteServico e TaxaServico consultam o profissional passado.
            Assert.True(model.FazEsteServico(prof, servicos[0].id));
            Assert.Equal(12.5, model.TaxaServico(prof, servicos[0].id));
            Assert.Contains(prof.id, model.GetProfissionaisParaServico(servicos[0].id).Select(p => p.id));
            // The inactive link leaves this professional out of the list for the second service.
            Assert.DoesNotContain(prof.id, model.GetProfissionaisParaServico(servicos[1].id).Select(p => p.id));
            // GetServico returns null for the inactive link.
            Assert.Null(model.GetServico(prof.id, servicos[1].id));

            // Deletar: DeletaVinculoServico confirma e apaga a linha pelo id.
            Assert.True(model.db.Delete("tservicos_profissional", grade.Single(g => g.servico_id == servicos[1].id)));
            Assert.Equal(new[] { servicos[0].id }, controller.GetListServicosProfissional(prof).Select(g => g.servico_id));
        }

        [Fact]
        public void CarteiraDeClientesAcrescentaAtualizaERemoveClientesDoProfissional()
        {
            var controller = new CarteiraClientesController();
            var model = new CarteiraClientesModel();
            var prof = NovoProfissional(new ProfissionalController(), "Ct5 Carteira");
            var clientes = new ClienteModel();
            // MODEL_SalvaSemConfirmacao returns the new client's id, and the test uses that id for
            // the portfolio rows and for cleanup.
            long carla = clientes.MODEL_SalvaSemConfirmacao(new Cliente { codigo = 95001, nome = "Ct5 Carla" });
            long dora = clientes.MODEL_SalvaSemConfirmacao(new Cliente { codigo = 95002, nome = "Ct5 Dora" });
            // The portfolio screen lists professionals, and the new one must be among them.
            Assert.Contains(prof.id, controller.GetListProfissionais("ct5 carteira").Cast<Profissional>().Select(p => p.id));
            try
            {
                // Adicionar dois clientes e salvar (CarteiraClientesController.Salva, por baixo da mensagem).
                foreach (long cliente in new[] { carla, dora })
                    model.MODEL_SalvaSemConfirmacao(new CarteiraClientes { profissional_id = prof.id, cliente_id = cliente, ativo = 1 });

                var carteira = controller.GetListClientes(prof.id);
                Assert.Equal(new[] { "CT5 CARLA", "CT5 DORA" }, carteira.Select(c => c.nome).OrderBy(n => n));
                // O texto da busca de clientes filtra pelo nome.
                Assert.Equal(new[] { dora }, controller.GetListClientes(prof.id, "dora").Select(c => c.cliente_id));

                // Atualizar uma linha já gravada: o id a mantém, sem nova linha.
                var linha = carteira.Single(c => c.cliente_id == carla);
                // Passing the existing id with ativo 0 updates that row. The list still has Carla,
                // now with ativo 0.
                model.MODEL_SalvaSemConfirmacao(new CarteiraClientes { id = linha.id, profissional_id = prof.id, cliente_id = carla, ativo = 0 });
                Assert.Equal(0, controller.GetListClientes(prof.id).Single(c => c.cliente_id == carla).ativo);

                // Remover (Delete, por baixo da confirmação).
                Assert.True(model.MODEL_DeletaSemConfirmacao(carteira.Single(c => c.cliente_id == dora)));
                Assert.Equal(new[] { carla }, controller.GetListClientes(prof.id).Select(c => c.cliente_id));
            }
            finally
            {
                // Os clientes saem no fim: outros testes contam tclientes.
                BancoDeTeste.Escalar("DELETE FROM tclientes WHERE id IN (" + carla + ", " + dora + ")");
            }
        }

        [Fact]
        public void CarteiraSalvaDuasVezesAtualizaALinhaSemDuplicar()
        {
            var controller = new CarteiraClientesController();
            var prof = NovoProfissional(new ProfissionalController(), "Ct12 Duas Vezes");
            // A linha adicionada na grade, com o cliente genérico (id 1).
            var grade = new List<CarteiraClientes> { new Cliente_CarteiraClientes { profissional_id = prof.id, cliente_id = 1, ativo = 1 } };

            // Salvar duas vezes a mesma grade; a mensagem de sucesso aqui não abre.
            Assert.ThrowsAny<Exception>(() => controller.Salva(grade));
            Assert.ThrowsAny<Exception>(() => controller.Salva(grade));
            // Two saves of the same grid leave a single row, because the second save updates the
            // row the first one created.
            Assert.Equal(1, BancoDeTeste.Conta("SELECT COUNT(*) FROM tcarteira_clientes WHERE profissional_id = " + prof.id));
        }

        [Fact]
        public void PacoteTomaOValorDeCadaServicoEOTotalSomaQuantidadeVezesValor()
        {
            var controller = new PacoteController();
            controller.ListPacotesRefresh();
            controller.NovoPacote();
            // NovoServico sets each service's price, and AdicionaServico copies that price into
            // the item's value.
            controller.AdicionaServico(BancoDeTeste.NovoServico("pv12 corte", 50));
            controller.AdicionaServico(BancoDeTeste.NovoServico("pv12 escova", 30));
            controller.itensPacote[0].quantidade = 2;
            controller.itensPacote[1].quantidade = 1;

            Assert.Equal(new[] { 50f, 30f }, controller.itensPacote.Select(i => i.valor));
            // The total is 2 × 50 + 1 × 30 = 130.
            Assert.Equal(130.0, controller.valorTotal);
        }

        [Fact]
        public void NovoDepoisDeSelecionarPacoteSalvoMostraPacoteEmBrancoSemItens()
        {
            var controller = new PacoteController();
            var model = new PacoteModel();
            var salvo = new Pacote { codigo = 95601, descricao = "pn12 salvo" };
            // The package is saved with one item, so that it has items when the test selects it
            // and the check can show they are cleared.
            model.MODEL_SalvaSemConfirmacao(salvo);
            model.SalvaItensPacote(new List<ItemPacote> { new ItemPacote { pacote_id = salvo.id, servico_id = BancoDeTeste.NovoServico("pn12 corte").id, quantidade = 1 } }, salvo);

            // A tela abre com um pacote em branco na lista e o usuário seleciona o salvo.
            controller.ListPacotesRefresh();
            controller.NovoPacote();
            // The change flag is reset before the selection, as the screen does, so Novo works on
            // a clean state.
            controller.CONTROLLER_SetAlteracaoCommitada();
            controller.SetPacoteSelecionado(salvo);
            int linhas = controller.listaPacotes.Count;
            int avisos = 0;
            // Notifications are counted only from this point on, so they show that the next
            // NovoPacote call raises them.
            controller.PropertyChanged += (s, e) => avisos++;

            // NovoPacote after a selection gives a blank package with id 0 and no items. The list
            // keeps the same number of rows, so no second blank entry is added.
            controller.NovoPacote();
            Assert.Equal(0, controller.pacote.id);
            Assert.Empty(controller.itensPacote);
            Assert.NotEqual(0, avisos);
            Assert.Equal(linhas, controller.listaPacotes.Count);
        }

        [Fact]
        public void PacoteComItensValidaGravaReabreRemoveItemEExclui()
        {
            var controller = new PacoteController();
            var model = new PacoteModel();
            var servicos = NovosServicos("pc5 maquiagem", "pc5 penteado");
            controller.ListPacotesRefresh();
            controller.NovoPacote();
            controller.CONTROLLER_SetAlteracaoCommitada();
            var pacote = controller.pacote;

            // ValidaObjeto checks the code before the description, and returns null once both are
            // set.
            Assert.Equal("Código deve ser inserido", pacote.ValidaObjeto());
            pacote.codigo = 95501;
            Assert.Equal("Descrição deve ser inserida", pacote.ValidaObjeto());
            pacote.descricao = "pc5 noiva";
            Assert.Null(pacote.ValidaObjeto());

            foreach (var servico in servicos)
                controller.AdicionaServico(servico);
            controller.itensPacote[1].quantidade = 2;
            // A change notification with an empty name marks the controller as changed.
            controller.CONTROLLER_PropriedadeAlterada("");
            Assert.True(controller.CONTROLLER_isAlterado());

            // Salvar: SalvaPacote (código livre, objeto válido) e o que segue a confirmação.
            Assert.Equal(0, model.GetPacoteByCodigo(95501).codigo);
            model.MODEL_SalvaSemConfirmacao(pacote);
            var salvo = model.GetPacoteByCodigo(95501);
            foreach (var item in controller.itensPacote)
                item.pacote_id = salvo.id;
            model.SalvaItensPacote(controller.itensPacote, salvo);
            // The items are assigned back to themselves and the list is refreshed, and after these
            // steps the change flag is cleared.
            controller.itensPacote = controller.itensPacote;
            controller.ListPacotesRefresh();
            Assert.False(controller.CONTROLLER_isAlterado());

            // Um novo pacote com o mesmo código é recusado por SalvaPacote.
            Assert.NotEqual(0, model.GetPacoteByCodigo(95501).codigo);

            // Selecionar o pacote na grade traz os itens com os serviços.
            controller.SetPacoteSelecionado(controller.listaPacotes.Single(p => p.codigo == 95501));
            Assert.Equal("PC5 NOIVA", controller.pacote.descricao);
            // The first item's quantity was never set and reads back as 0, while the second one
            // keeps the 2 set above.
            Assert.Equal(new[] { "PC5 MAQUIAGEM:0", "PC5 PENTEADO:2" }, controller.itensPacote.Select(i => i.obj_Servico.descricao + ":" + i.quantidade).OrderBy(s => s));

            // Remover um item e salvar de novo: a linha sai de titens_pacote.
            controller.RemoveItemPacote(controller.itensPacote.Single(i => i.servico_id == servicos[0].id));
            model.SalvaItensPacote(controller.itensPacote, controller.pacote);
            controller.CONTROLLER_SetAlteracaoCommitada();
            // Selecting the package again reloads its items from the database, so the check sees
            // what is stored and not the list in memory.
            controller.SetPacoteSelecionado(controller.pacote);
            Assert.Equal(new[] { servicos[1].id }, controller.itensPacote.Select(i => i.servico_id));

            // Excluir (DeletaPacote, por baixo da confirmação).
            Assert.True(model.MODEL_DeletaSemConfirmacao(controller.pacote));
            controller.ListPacotesRefresh();
            Assert.DoesNotContain(controller.listaPacotes, p => p.codigo == 95501);
        }
    }
}
