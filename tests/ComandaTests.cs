/*
 * Replays the comanda screens against the test database without their dialogs. Each test makes
 * sure a cash register is open and creates uniquely named records through BancoDeTeste. It then
 * builds a comanda with NovaComanda and writes it through SalvaComanda. SalvaComanda converts the
 * grid items, computes totals, refuses duplicate numbers and invalid comandas, stores the comanda
 * and its items, and passes the payments to SalvaLancamentosCaixaDePagamentos, which keeps one
 * cash-flow entry per payment. Results are checked through ComandaController reads and raw SQL
 * counts, filtered by the test's own records or by values read beforehand, because all tests share
 * one database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.HELPERS;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Financeiro;
using Main.MODELS._Cadastros;
using Main.MODELS._Financeiro;
using Main.MODELS._Servicos;
using Main.MODELS._Suprimentos;
using Main.OBJETOS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Comanda (CadastroComandaView), Consulta de Comandas (ConsultaComandaView) e a lista de comandas
    /// do caixa (ListaComandasView), pelos controllers e models que as telas chamam. As chamadas que
    /// perguntam ou abrem janela (SalvaComanda, VerificaCaixaAberto, SalvaLancamentosCaixaDePagamentos,
    /// DeleteComanda) são seguidas pelos passos que fazem depois da pergunta.
    /// </summary>
    public class ComandaTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so BancoDeTeste.Garante runs before each
        /// test body and before any helper touches the database.
        /// </summary>
        public ComandaTests() { BancoDeTeste.Garante(); }

        #region Cadastros usados pelas comandas

        /// <summary>O caixa aberto, aberto como CaixaView o abre quando não há nenhum.</summary>
        private static Caixa CaixaAberto()
        {
            // A register is created only when GetCaixaAberto returns null, so later tests reuse
            // whichever register is already open.
            var caixas = new CaixaController();
            if (caixas.GetCaixaAberto() == null)
            {
                caixas.Novo();
                // The starting balance of 50 is set only on a register created here; a register
                // that is already open keeps its own balance.
                caixas.caixa.sld_inicial = 50;
                caixas.Salvar();
            }
            // The register is read again after Salvar so the returned object carries the stored
            // id, which tests compare with comanda.caixa_id.
            return caixas.GetCaixaAberto();
        }

        /// <summary>
        /// The code comes from ItemModel.GetProximoCodigo, and the item is stored without the
        /// confirmation prompt; the returned object is the one tests use for item_id and the unit
        /// price.
        /// </summary>
        private static Item NovoProduto(string pDescricao, float pPreco)
        {
            var model = new ItemModel();
            var item = new Item { codigo = model.GetProximoCodigo(), descricao = pDescricao, unidade_medida = "UN", preco_unitario = pPreco, ativo = 1 };
            model.MODEL_SalvaSemConfirmacao(item);
            return item;
        }

        #endregion

        #region Os passos das telas

        /// <summary>NovaComanda: VerificaCaixaAberto guarda o caixa aberto (e abre CaixaView se não há), GetNewComanda o usa.</summary>
        private static Comanda NovaComanda(ComandaController pController, Cliente pCliente)
        {
            // Reflection writes the non-public caixaAberto property with the register that is
            // currently open, so GetNewComanda can use it without the controller's own check. If
            // no register is open, null is stored, so tests call CaixaAberto first.
            typeof(ComandaController).GetProperty("caixaAberto", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(pController, new CaixaModel().GetCaixaAberto());
            // GetNewComanda fills num_comanda and caixa_id; the first test expects the stored
            // maximum plus one and the open register's id. cliente_id is set afterwards because
            // validation requires a client.
            Comanda comanda = pController.GetNewComanda();
            comanda.cliente_id = pCliente.id;
            return comanda;
        }

        /// <summary>Item de serviço como Aux_ItemCadastroComandaVIEW o devolve.</summary>
        private static AuxItensComanda ItemServico(Profissional pProfissional, Servico pServico) =>
            new AuxItensComanda { profissional = pProfissional, servico = pServico, quantidade = 1, realizado = 1, data_movimento = DateTime.Now };

        /// <summary>
        /// The unit price is copied from the product, so quantity 2 of a 25 product reads back as
        /// obj_valorTotal 50.
        /// </summary>
        private static AuxItensComanda ItemProduto(Item pProduto, long pQuantidade) =>
            new AuxItensComanda { obj_Item = pProduto, valor_unitario = pProduto.preco_unitario, quantidade = pQuantidade, descricao = "Venda de Produto", data_movimento = DateTime.Now };

        /// <summary>
        /// comanda_id is left unset here; SalvaComanda assigns it only after the comanda has been
        /// stored and re-read.
        /// </summary>
        private static HistPagamentoComanda Pagamento(long pSequencia, string pDescricao, double pValor) =>
            new HistPagamentoComanda { sequencia = pSequencia, descricao = pDescricao, vlr_movimento = pValor };

        /// <summary>
        /// TrySalvar (itens da grade convertidos em ItensComanda) e SalvaComanda depois das
        /// perguntas: totais, recusa de número repetido, validação, gravação da comanda, dos itens e
        /// dos pagamentos (SalvaPagamentoComanda).
        /// </summary>
        private static bool SalvaComanda(ComandaController pController, Comanda pComanda, List<AuxItensComanda> pItens, List<HistPagamentoComanda> pPagamentos)
        {
            var model = new ComandaModel();
            // Each AuxItensComanda is converted to its parent type ItensComanda, which is the type
            // SetTotais and SalvaItensComanda receive.
            var itens = pItens.Select(x => (ItensComanda)ObjetoHelper.ParseToParent(typeof(ItensComanda), x)).ToList();
            // For a new comanda the id is still 0 at this point, so the items are also handed to
            // SalvaItensComanda together with num_comanda.
            itens.ForEach(x => x.comanda_id = pComanda.id);
            // Totals are derived before validation. In the first test the service is 80 and the
            // product 2 × 25, giving valor_total 130; payments of 100 and 30 give valor_pago 130.
            pComanda.SetTotais(itens, pPagamentos);
            // The duplicate check runs only while id is 0. Saving an already stored comanda again
            // therefore does not collide with itself, but a second unsaved comanda holding the
            // same number is refused before anything is written.
            if (pComanda.id == 0 && model.IsNumeroComandaDuplicado(pComanda.num_comanda))
                return false;
            // Validation comes after SetTotais because the zero-total rule depends on the computed
            // total; a refusal returns false with nothing written.
            if (pComanda.isInvalida())
                return false;
            pComanda.dt_sistema = DateTime.Now;
            model.MODEL_SalvaSemConfirmacao(pComanda);
            pController.SalvaItensComanda(itens, pComanda.num_comanda);
            // The comanda is read back by its number, so the payments get the stored id whatever
            // the in-memory object holds.
            Comanda gravada = model.GetComandaByNumero(pComanda.num_comanda);
            // The payments need comanda_id before the list update, which filters existing rows by
            // that same comanda_id.
            pPagamentos.ForEach(x => x.comanda_id = gravada.id);
            SalvaLancamentosCaixaDePagamentos(pPagamentos, gravada);
            return true;
        }

        /// <summary>
        /// O corpo de ComandaModel.SalvaLancamentosCaixaDePagamentos com caixa aberto (o método nomeia
        /// CaixaView, que não carrega aqui).
        /// </summary>
        private static void SalvaLancamentosCaixaDePagamentos(List<HistPagamentoComanda> pPagamentos, Comanda pComanda)
        {
            // Every new cash-flow entry is tied to the register that is open at save time, which
            // is read once before the loop.
            var lancamentos = new LancamentoCaixaModel();
            Caixa caixa = new CaixaModel().GetCaixaAberto();
            // The stored payment rows for this comanda are brought in line with the list, and the
            // saved rows are returned with their ids. In the edit test, a payment removed from the
            // list disappears, while the remaining one keeps its id.
            foreach (var pagamento in new ComandaModel().MODEL_AtualizaListaSemConfirmacao_Return("thist_pagamentos_comanda", pPagamentos, "comanda_id = " + pComanda.id))
            {
                // Finds the entry already linked to this payment. Blocked entries are skipped
                // entirely. An entry with id 0 means none exists yet, so one is built from the
                // payment, the comanda and the register. Otherwise only the value is replaced; a
                // card payment changed from 40 to 60 leaves one entry with vlr_lcto 60.
                var lcto = lancamentos.GetLancamentoDePagamento(pagamento);
                if (lcto.IsBloqueado())
                    continue;
                if (lcto.id == 0)
                    lcto = lancamentos.GetNewLancamento(pagamento, pComanda, caixa);
                else
                    lcto.vlr_lcto = pagamento.vlr_movimento;
                // The link to the payment row is set on both paths, so a later save finds the same
                // entry instead of creating a second one.
                lcto.hist_mov_comanda_id = pagamento.id;
                lancamentos.MODEL_SalvaSemConfirmacao(lcto);
            }
        }

        /// <summary>Uma comanda gravada do cliente, com um item de serviço e os pagamentos dados.</summary>
        private static Comanda ComandaGravada(Cliente pCliente, Profissional pProfissional, Servico pServico, params double[] pPagamentos)
        {
            // Saves a single service item. The assertion stops the calling test as soon as a save
            // is refused. The returned in-memory comanda supplies the num_comanda and id the tests
            // compare against.
            var controller = new ComandaController();
            Comanda comanda = NovaComanda(controller, pCliente);
            // Payment values become sequence numbers starting at 1, all described as cash; for
            // example (100, 20) yields sequences 1 and 2 with values 100 and 20.
            var pagamentos = pPagamentos.Select((v, i) => Pagamento(i + 1, "Dinheiro", v)).ToList();
            Assert.True(SalvaComanda(controller, comanda, new List<AuxItensComanda> { ItemServico(pProfissional, pServico) }, pagamentos));
            return comanda;
        }

        #endregion

        [Fact]
        public void ComandaNovaRecebeProximoNumeroECaixaEGravaItensPagamentosLancamentosDeCaixaEEstoque()
        {
            Caixa caixa = CaixaAberto();
            Cliente cliente = BancoDeTeste.NovoCliente("Cliente Comanda Gravacao");
            Profissional profissional = BancoDeTeste.NovoProfissional("Profissional Comanda Gravacao");
            Servico servico = BancoDeTeste.NovoServico("Corte Comanda Gravacao", 80);
            Item produto = NovoProduto("Xampu Comanda Gravacao", 25);
            var controller = new ComandaController();
            // The current maximum is read before anything is created, so the expected number is
            // that maximum plus one whatever other tests stored. COALESCE turns an empty table
            // into 0, which makes the first number 1.
            long maior = BancoDeTeste.Conta("SELECT COALESCE(MAX(num_comanda), 0) FROM tcomandas");

            Comanda comanda = NovaComanda(controller, cliente);
            Assert.Equal(maior + 1, comanda.num_comanda);
            Assert.Equal(caixa.id, comanda.caixa_id);
            // O serviço vem antes do produto, como numa comanda comum.
            var itens = new List<AuxItensComanda> { ItemServico(profissional, servico), ItemProduto(produto, 2) };
            // The payments sum to 130, the same as the total of service and product, so valor_pago
            // is expected to equal valor_total.
            var pagamentos = new List<HistPagamentoComanda> { Pagamento(1, "Dinheiro", 100), Pagamento(2, "Cartão", 30) };
            Assert.True(SalvaComanda(controller, comanda, itens, pagamentos));

            // Reading back by number checks the stored row, not the object that SalvaComanda
            // changed in memory.
            Comanda gravada = controller.GetComandaByNumero(comanda.num_comanda);
            Assert.Equal(130, gravada.valor_total);
            Assert.Equal(130, gravada.valor_pago);
            Assert.Equal(cliente.id, gravada.cliente_id);
            Assert.Equal(caixa.id, gravada.caixa_id);

            // Os itens voltam à tela com seus objetos (CadastroComandaView.SetComanda).
            List<AuxItensComanda> lidos = controller.GetItensComanda(gravada);
            Assert.Equal(2, lidos.Count);
            AuxItensComanda itemServico = lidos.Single(x => x.servico_id == servico.id);
            Assert.Equal(profissional.id, itemServico.profissional.id);
            Assert.Equal("CORTE COMANDA GRAVACAO", itemServico.servico.descricao);
            // The commission of the 80 service is compared to 8 with three decimal places, since
            // valor_comissao is a floating value.
            Assert.Equal(8, itemServico.valor_comissao, 3);
            AuxItensComanda itemProduto = lidos.Single(x => x.item_id == produto.id);
            Assert.Equal(50, itemProduto.obj_valorTotal);

            // Sorted by sequencia so the comparison does not depend on the order in which rows
            // come back.
            Assert.Equal(new[] { "Dinheiro", "Cartão" }, controller.GetPagamentosComanda(gravada).OrderBy(x => x.sequencia).Select(x => x.descricao));

            // Cada pagamento é uma receita de comanda (parâmetro 0006) na conta caixa (0009) do caixa aberto.
            long tipoComanda = new TipoMvtoCaixaModel().GetDefaultMovimentoComanda().id;
            long contaCaixa = new ContaModel().ContaDefaultCaixa().id;
            // The join keeps only entries linked to payment rows of this comanda, and the
            // condition l.vlr_lcto = p.vlr_movimento ties each entry to its own payment.
            string lctos = $"FROM tlancamentos_fluxo_caixa l JOIN thist_pagamentos_comanda p ON p.id = l.hist_mov_comanda_id WHERE l.comanda_id = {gravada.id}";
            // A count of 2 with every column matching means exactly one credit entry per payment,
            // on this register and client, with the comanda movement type and the register
            // account.
            Assert.Equal(2, BancoDeTeste.Conta($"SELECT COUNT(*) {lctos} AND l.vlr_lcto = p.vlr_movimento AND l.caixa_id = {caixa.id} AND l.cliente_id = {cliente.id} AND l.ind_cred_deb = 'C' AND l.status_lcto = 'INC' AND l.tipo_mvto_caixa_id = {tipoComanda} AND l.conta_id = {contaCaixa}"));

            // Só o produto baixa estoque: uma saída da quantidade vendida.
            Assert.Equal(1, BancoDeTeste.Conta($"SELECT COUNT(*) FROM tmovimentos_estoque m JOIN titens_comanda i ON i.id = m.item_comanda_id WHERE i.comanda_id = {gravada.id}"));
            // ABS lets the check hold whether the sold quantity is stored as positive or negative.
            Assert.Equal(1, BancoDeTeste.Conta($"SELECT COUNT(*) FROM tmovimentos_estoque WHERE item_id = {produto.id} AND tipo = 'S' AND ABS(quantidade) = 2"));
        }

        [Fact]
        public void ComandaComNumeroJaGravadoSemClienteOuSemValorERecusada()
        {
            CaixaAberto();
            Cliente cliente = BancoDeTeste.NovoCliente("Cliente Comanda Recusa");
            Profissional profissional = BancoDeTeste.NovoProfissional("Profissional Comanda Recusa");
            Servico servico = BancoDeTeste.NovoServico("Escova Comanda Recusa", 40);
            var controller = new ComandaController();

            // Duas telas abertas ao mesmo tempo recebem o mesmo número; só a primeira grava.
            Comanda primeira = NovaComanda(controller, cliente);
            // Both controllers hand out the same number because nothing is written until a save;
            // the second save must then fail at the duplicate check.
            Comanda segunda = NovaComanda(new ComandaController(), cliente);
            Assert.Equal(primeira.num_comanda, segunda.num_comanda);
            Assert.True(SalvaComanda(controller, primeira, new List<AuxItensComanda> { ItemServico(profissional, servico) }, new List<HistPagamentoComanda>()));
            Assert.False(SalvaComanda(controller, segunda, new List<AuxItensComanda> { ItemServico(profissional, servico) }, new List<HistPagamentoComanda>()));
            Assert.Equal(1, BancoDeTeste.Conta($"SELECT COUNT(*) FROM tcomandas WHERE num_comanda = {primeira.num_comanda}"));
            // Only one row carries the number, and the next number moves past it.
            Assert.Equal(primeira.num_comanda + 1, controller.GetProximoNumeroComanda());

            // A própria comanda gravada de novo não conta como repetida.
            Assert.True(SalvaComanda(controller, primeira, new List<AuxItensComanda> { ItemServico(profissional, servico) }, new List<HistPagamentoComanda>()));

            // A client with no id is validated directly through SetTotais and GetMensagemInvalido,
            // without attempting a save.
            Comanda semCliente = NovaComanda(controller, new Cliente());
            semCliente.SetTotais(new List<ItensComanda> { ItemServico(profissional, servico) }, new List<HistPagamentoComanda>());
            Assert.Equal("Cliente da comanda deve ser informado.", semCliente.GetMensagemInvalido());
            Comanda semValor = NovaComanda(controller, cliente);
            // With no items the total is 0 even though 10 was paid, so validation refuses the save
            // and reports the zero total.
            Assert.False(SalvaComanda(controller, semValor, new List<AuxItensComanda>(), new List<HistPagamentoComanda> { Pagamento(1, "Dinheiro", 10) }));
            Assert.Equal("Valor total da comanda não pode ser zero.", semValor.GetMensagemInvalido());
        }

        [Fact]
        public void ItemEPagamentoRemovidosDaComandaSaemAoGravarEValorAlteradoAtualizaOLancamento()
        {
            CaixaAberto();
            Cliente cliente = BancoDeTeste.NovoCliente("Cliente Comanda Edicao");
            Profissional profissional = BancoDeTeste.NovoProfissional("Profissional Comanda Edicao");
            Servico corte = BancoDeTeste.NovoServico("Corte Comanda Edicao", 60);
            Servico unha = BancoDeTeste.NovoServico("Unha Comanda Edicao", 30);
            var controller = new ComandaController();
            Comanda comanda = NovaComanda(controller, cliente);
            // Two services of 60 and 30 give a total of 90, matched by payments of 50 and 40.
            Assert.True(SalvaComanda(controller, comanda,
                new List<AuxItensComanda> { ItemServico(profissional, corte), ItemServico(profissional, unha) },
                new List<HistPagamentoComanda> { Pagamento(1, "Dinheiro", 50), Pagamento(2, "Cartão", 40) }));

            // A comanda reaberta (SetComanda) perde um item e um pagamento, e o outro pagamento muda.
            Comanda aberta = controller.GetComandaByID(comanda.id);
            List<AuxItensComanda> itens = controller.GetItensComanda(aberta);
            itens.RemoveAll(x => x.servico_id == unha.id);
            List<HistPagamentoComanda> pagamentos = controller.GetPagamentosComanda(aberta);
            HistPagamentoComanda cartao = pagamentos.Single(x => x.descricao == "Cartão");
            pagamentos.Remove(pagamentos.Single(x => x.descricao == "Dinheiro"));
            // Changing the remaining payment from 40 to 60 makes it match the new total, which is
            // 60 once only the 60 service is left.
            cartao.vlr_movimento = 60;
            Assert.True(SalvaComanda(controller, aberta, itens, pagamentos));

            Assert.Equal(corte.id, controller.GetItensComanda(aberta).Single().servico_id);
            Assert.Equal(cartao.id, controller.GetPagamentosComanda(aberta).Single().id);
            Comanda gravada = controller.GetComandaByID(comanda.id);
            Assert.Equal(60, gravada.valor_total);
            Assert.Equal(60, gravada.valor_pago);
            // The existing entry for the card payment is updated to 60 rather than replaced, as
            // the following count of 1 confirms.
            Assert.Equal(60d, Convert.ToDouble(BancoDeTeste.Escalar($"SELECT vlr_lcto FROM tlancamentos_fluxo_caixa WHERE hist_mov_comanda_id = {cartao.id}")));
            Assert.Equal(1, BancoDeTeste.Conta($"SELECT COUNT(*) FROM tlancamentos_fluxo_caixa WHERE hist_mov_comanda_id = {cartao.id}"));
        }

        [Fact]
        public void PacoteLancadoNaComandaViraUmItemPorSessaoComPacoteServicoEPendenteDeRealizacao()
        {
            CaixaAberto();
            Cliente cliente = BancoDeTeste.NovoCliente("Cliente Comanda Pacote");
            Profissional profissional = BancoDeTeste.NovoProfissional("Profissional Comanda Pacote");
            Servico hidratacao = BancoDeTeste.NovoServico("Hidratacao Comanda Pacote", 70);
            Servico escova = BancoDeTeste.NovoServico("Escova Comanda Pacote", 45);
            var pacotes = new PacoteModel();
            // The code is the stored maximum plus one, so repeated runs do not reuse a pacote
            // code.
            var pacote = new Pacote { codigo = BancoDeTeste.Conta("SELECT COALESCE(MAX(codigo), 0) + 1 FROM tpacotes"), descricao = "Pacote Comanda Teste" };
            pacotes.MODEL_SalvaSemConfirmacao(pacote);
            pacotes.SalvaItensPacote(new List<ItemPacote>
            {
                new ItemPacote { pacote_id = pacote.id, servico_id = hidratacao.id, quantidade = 2, valor = 50 },
                new ItemPacote { pacote_id = pacote.id, servico_id = escova.id, quantidade = 1, valor = 30 },
            }, pacote);

            // Aux_LancaPacoteComandaVIEW: os itens do pacote escolhido, uma linha por sessão.
            List<ItemPacote> itensPacote = pacotes.GetItensDoPacote(pacote);
            // Sorting by quantity, descending, puts the two-session service first, which makes the
            // comparison independent of storage order.
            Assert.Equal(new[] { hidratacao.id, escova.id }, itensPacote.OrderByDescending(x => x.quantidade).Select(x => x.obj_Servico.id));
            // Enumerable.Range(0, quantidade) produces one line per session. Two sessions at 50
            // plus one at 30 give three lines worth 130, all with realizado 0 (pending).
            var linhas = itensPacote.SelectMany(x => Enumerable.Range(0, (int)x.quantidade).Select(_ => new AuxItensComanda
            {
                data_movimento = DateTime.Today, descricao = "Serviço em Pacote", obj_Pacote = pacote, servico = x.obj_Servico,
                valor_unitario = x.valor, quantidade = 1, realizado = 0, profissional = profissional
            })).ToList();

            var controller = new ComandaController();
            Comanda comanda = NovaComanda(controller, cliente);
            Assert.True(SalvaComanda(controller, comanda, linhas, new List<HistPagamentoComanda> { Pagamento(1, "Dinheiro", 130) }));

            List<AuxItensComanda> lidos = controller.GetItensComanda(comanda);
            Assert.Equal(3, lidos.Count);
            // Every line keeps the pacote link that obj_Pacote supplied, and each session stays
            // pending after the save.
            Assert.All(lidos, x => Assert.Equal(pacote.id, x.pacote_id));
            Assert.All(lidos, x => Assert.Equal(0, x.realizado));
            Assert.Equal(2, lidos.Count(x => x.servico.id == hidratacao.id && x.valor_unitario == 50));
            Assert.Equal(130, controller.GetComandaByID(comanda.id).valor_total);
        }

        [Fact]
        public void ConsultaFiltraPorNumerosClienteProfissionalServicoDataPendenciaEPacote()
        {
            CaixaAberto();
            Cliente cliente = BancoDeTeste.NovoCliente("Cliente Comanda Consulta");
            Profissional ana = BancoDeTeste.NovoProfissional("Ana Comanda Consulta");
            Profissional bia = BancoDeTeste.NovoProfissional("Bia Comanda Consulta");
            Servico corte = BancoDeTeste.NovoServico("Corte Comanda Consulta", 100);
            Servico unha = BancoDeTeste.NovoServico("Unha Comanda Consulta", 100);
            // All three services cost 100. One comanda is paid 100 (nothing pending), one is paid
            // 40 (owing 60) and one is paid 100 + 20 (20 in credit).
            Comanda quitada = ComandaGravada(cliente, ana, corte, 100);
            Comanda devendo = ComandaGravada(cliente, bia, unha, 40);
            Comanda credito = ComandaGravada(cliente, ana, unha, 100, 20);
            var controller = new ComandaController();
            DateTime hoje = DateTime.Today;
            // The client and a full date range are fixed, so each check varies only numbers,
            // professional, service and pending code; results are sorted numbers.
            Func<string, Profissional, Servico, string, long[]> consulta = (numeros, profissional, servico, pendencia) =>
                controller.GetListComandas(numeros, cliente, profissional, servico, DateTime.MinValue, DateTime.MaxValue, pendencia)
                          .Select(x => x.num_comanda).OrderBy(x => x).ToArray();
            long[] todas = { quitada.num_comanda, devendo.num_comanda, credito.num_comanda };

            // A tela aberta pela comanda (cliente com pendências) e a consulta pelo menu.
            Assert.Equal(devendo.num_comanda + "," + credito.num_comanda, controller.GetStringComandasPendentes(cliente));
            Assert.Null(controller.GetStringComandasPendentes(controller.GetClienteNulo()));
            Assert.Equal(todas, consulta(null, null, null, ""));
            // The number filter accepts both ';' and ',' as separators and drops the token that is
            // not a number, returning only the two listed comandas.
            Assert.Equal(new[] { quitada.num_comanda, credito.num_comanda }, consulta(quitada.num_comanda + "; x, " + credito.num_comanda, null, null, ""));
            Assert.Equal(new[] { quitada.num_comanda, credito.num_comanda }, consulta(null, ana, null, ""));
            Assert.Equal(new[] { devendo.num_comanda, credito.num_comanda }, consulta(null, null, unha, ""));
            Assert.Equal(new[] { credito.num_comanda }, consulta(null, ana, unha, ""));
            // Pending codes as asserted: "N" returns only the fully paid comanda, "D" the one
            // still owing, "C" the one in credit, and "A" both of the last two.
            Assert.Equal(new[] { quitada.num_comanda }, consulta(null, null, null, "N"));
            Assert.Equal(new[] { devendo.num_comanda }, consulta(null, null, null, "D"));
            Assert.Equal(new[] { credito.num_comanda }, consulta(null, null, null, "C"));
            Assert.Equal(new[] { devendo.num_comanda, credito.num_comanda }, consulta(null, null, null, "A"));
            // Every comanda was created today, so a range of today alone returns all three, and a
            // range ending yesterday returns none.
            Assert.Equal(todas, controller.GetListComandas(null, cliente, null, null, hoje, hoje, "").Select(x => x.num_comanda).OrderBy(x => x));
            Assert.Empty(controller.GetListComandas(null, cliente, null, null, hoje.AddDays(-2), hoje.AddDays(-1), ""));
            Assert.Equal(cliente.nome, controller.GetListComandas(null, cliente, null, null, hoje, hoje, "").First().cliente.nome);

            // Comandas de pacote só aparecem com "Mostrar pacotes".
            BancoDeTeste.Executa($"UPDATE {BancoDeTeste.BANCO}.tcomandas SET num_pacote = 1 WHERE id = {quitada.id}");
            Assert.Equal(new[] { devendo.num_comanda, credito.num_comanda }, consulta(null, null, null, ""));
            Assert.Equal(todas, controller.GetListComandas(null, cliente, null, null, DateTime.MinValue, DateTime.MaxValue, "", true).Select(x => x.num_comanda).OrderBy(x => x));
        }

        [Fact]
        public void ListaDoCaixaMostraSoComandasAbertasDoCaixaEAComandaEditadaPelaListaContinuaNele()
        {
            Caixa caixa = CaixaAberto();
            Cliente cliente = BancoDeTeste.NovoCliente("Cliente Comanda Lista");
            Profissional profissional = BancoDeTeste.NovoProfissional("Profissional Comanda Lista");
            Servico servico = BancoDeTeste.NovoServico("Corte Comanda Lista", 50);
            Comanda aberta = ComandaGravada(cliente, profissional, servico, 20);
            Comanda fechada = ComandaGravada(cliente, profissional, servico, 50);
            // The closed flag is written through the model, so GetComandasAbertas must leave that
            // comanda out.
            fechada.fechada = 1;
            new ComandaModel().MODEL_SalvaSemConfirmacao(fechada);
            Comanda deOutroCaixa = ComandaGravada(cliente, profissional, servico, 10);
            // Adding 1000 moves this comanda to a register id different from the open one, so the
            // list for the open register must not show it.
            BancoDeTeste.Executa($"UPDATE {BancoDeTeste.BANCO}.tcomandas SET caixa_id = {caixa.id + 1000} WHERE id = {deOutroCaixa.id}");
            var controller = new ComandaController();

            // GerenciamentoCaixaView → ListaComandasView(caixa) → VIEW_PesquisarDados.
            List<Cliente_Comanda> lista = controller.GetComandasAbertas(caixa).Cast<Cliente_Comanda>().ToList();
            Assert.Contains(lista, x => x.id == aberta.id && x.cliente.id == cliente.id);
            Assert.DoesNotContain(lista, x => x.id == fechada.id || x.id == deOutroCaixa.id);

            // Duplo clique: CadastroComandaView(GetParente()) grava a comanda de volta.
            Comanda editada = lista.Single(x => x.id == aberta.id).GetParente();
            Assert.True(SalvaComanda(controller, editada, controller.GetItensComanda(editada), controller.GetPagamentosComanda(editada)));
            Assert.Equal(caixa.id, controller.GetComandaByID(aberta.id).caixa_id);
            Assert.Contains(controller.GetComandasAbertas(caixa).Cast<Cliente_Comanda>(), x => x.id == aberta.id);
        }

        [Fact]
        public void ServicoTrocadoNoItemJaComPrecoPassaOIdDoNovoServicoAoItemCopiado()
        {
            // Aux_ItemCadastroComandaVIEW: o item já tem o preço do corte quando outro serviço é escolhido.
            var item = ItemServico(new Profissional { id = 1 }, new Servico { id = 11, valor = 80, taxa_comissao = 10 });
            // Assigning a new service also changes servico_id, on the item and on the ItensComanda
            // copy that GetItemComanda makes, even though the item was already priced from the
            // first service.
            item.servico = new Servico { id = 12, valor = 30, taxa_comissao = 10 };

            Assert.Equal(12, item.servico_id);
            Assert.Equal(12, item.GetItemComanda().servico_id);
        }

        [Fact]
        public void PacoteComDescricaoNulaPedeADescricao()
        {
            // ValidaObjeto reports the problem as a message string instead of throwing.
            Assert.Equal("Descrição deve ser inserida", new Pacote { codigo = 7, descricao = null }.ValidaObjeto());
        }

        [Fact]
        public void ComandaApagadaSaiDaConsultaEDaListaDoCaixa()
        {
            Caixa caixa = CaixaAberto();
            Cliente cliente = BancoDeTeste.NovoCliente("Cliente Comanda Apagada");
            Comanda comanda = ComandaGravada(cliente, BancoDeTeste.NovoProfissional("Profissional Comanda Apagada"), BancoDeTeste.NovoServico("Corte Comanda Apagada", 30), 10);
            var controller = new ComandaController();
            // Single works because the client has a unique name and exactly one comanda.
            Cliente_Comanda linha = controller.GetListComandas(null, cliente, null, null, DateTime.MinValue, DateTime.MaxValue, "").Single();

            // DeleteComanda → ComandaModel.MODEL_Deleta: depois do "sim", apaga a linha da comanda.
            Assert.True(new ComandaModel().MODEL_DeletaSemConfirmacao<Comanda>(linha));

            // A comanda that no longer exists is read back as an object with id 0 rather than
            // null.
            Assert.Equal(0, controller.GetComandaByID(comanda.id).id);
            Assert.Empty(controller.GetListComandas(null, cliente, null, null, DateTime.MinValue, DateTime.MaxValue, ""));
            Assert.DoesNotContain(controller.GetComandasAbertas(caixa).Cast<Cliente_Comanda>(), x => x.id == comanda.id);
        }
    }
}
