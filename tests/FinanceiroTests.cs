/*
 * Tests the finance code through the same controller and model calls the screens make, against the
 * shared test database that BancoDeTeste prepares in each constructor. Lanca builds and saves a
 * cash entry the way the entry screens do, and Status reads an entry's status column straight from
 * the table, so each test can check the status codes BLQ, CAN and INC after blocking or
 * cancelling. Many tests leave their entries in the database and only clean up rows in tables
 * whose totals InicioTests counts. Test rows are marked with I7 in their text or with fixed high
 * codes, so that the cleanup and the filters in the assertions find only them.
 */
using System;
using System.Linq;
using Main.CONTROLLERS._Financeiro;
using Main.MODELS._Financeiro;
using Main.OBJETOS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Financeiro: caixa (abertura, lançamentos, totais, fechamento, vale), lançamentos avulsos e
    /// cancelamento, contas e transferências, fluxo de caixa, tipos de movimento e títulos. As
    /// telas gravam por métodos que perguntam antes (MODEL_Salva, MODEL_AtualizaLista); aqui se
    /// chamam as formas SemConfirmacao que eles usam depois da resposta.
    /// </summary>
    public class FinanceiroTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the database check runs before each one.
        /// </summary>
        public FinanceiroTests() { BancoDeTeste.Garante(); }

        /// <summary>
        /// Looks a movement type up by its code; the tests pass codes and need the row id that the
        /// entries store.
        /// </summary>
        private static TipoMovimento Tipo(long pCodigo) => new TipoMvtoCaixaModel().GetTipoMvtoCaixaByCodigo(pCodigo);

        /// <summary>
        /// Um lançamento como as telas o montam (número, data, tipo com seu crédito/débito),
        /// gravado como MODEL_Salva grava depois da confirmação.
        /// </summary>
        private static LancamentosFluxoCaixa Lanca(double pValor, long pCodigoTipo, long pContaId, long pCaixaId = 0, DateTime? pData = null)
        {
            // GetNewLancamento fills the next entry number, today's date and the type's credit or
            // debit flag. A caixa id of 0 stands for an entry made outside any cash register.
            var model = new LancamentoCaixaModel();
            var lcto = model.GetNewLancamento(pValor, Tipo(pCodigoTipo).id, pContaId, "Teste I7", pCaixa: pCaixaId);
            // The date is set after the entry is built and before it is saved, so that the
            // cash-flow test can place entries on chosen past dates.
            if (pData != null) lcto.data_lcto = pData.Value;
            // The callers read lcto.id right after this call, so they rely on the save to fill in
            // the new row's id.
            model.MODEL_SalvaSemConfirmacao(lcto);
            return lcto;
        }

        /// <summary>
        /// Apaga as linhas de teste de tabelas cujo total InicioTests confere.
        /// </summary>
        private static void Apaga(string pTabela, string pWhere) => BancoDeTeste.Executa("DELETE FROM `" + BancoDeTeste.BANCO + "`." + pTabela + " WHERE " + pWhere);

        /// <summary>
        /// Reads the stored status and not the object's, because cancelling and blocking work by id
        /// in the database and leave the test's objects unchanged.
        /// </summary>
        private static string Status(long pId) => (string)BancoDeTeste.Escalar("SELECT status_lcto FROM tlancamentos_fluxo_caixa WHERE id = " + pId);

        /// <summary>
        /// Closes every open register first, because the counts and GetCaixaAberto assume that at
        /// most one register is open.
        /// </summary>
        [Fact]
        public void CaixaAbreRecebeLancamentosSomaSemCanceladosEFechaBloqueando()
        {
            // Só um caixa pode estar aberto (CaixaView recusa um novo enquanto houver outro).
            BancoDeTeste.Executa("UPDATE `" + BancoDeTeste.BANCO + "`.tcaixas SET situacao = 'F' WHERE situacao = 'A'");
            var controller = new CaixaController();
            // After the update above no register is open, so the count is zero and there is no
            // open register to return.
            Assert.Equal(0, controller.CountCaixasAbertos());
            Assert.Null(controller.GetCaixaAberto());

            // CaixaView: Novo, saldo inicial digitado, Salvar (calcula saldos e grava).
            controller.Novo();
            // Novo gives the new register the next free code.
            Assert.Equal(controller.GetProximoCodigo(), controller.caixa.codigo);
            controller.caixa.sld_inicial = 150;
            // Balances are worked out before Salvar, in the same order the screen uses.
            controller.CalcularSaldoCaixa();
            controller.Salvar();
            Caixa aberto = controller.GetCaixaAberto();
            Assert.Equal(1, controller.CountCaixasAbertos());
            Assert.Equal("A", aberto.situacao);
            Assert.Equal(150, aberto.sld_inicial);

            // The entries go to the account that ContaDefaultCaixa returns, which the accounts
            // test expects to be named Caixa.
            long contaCaixa = new ContaModel().ContaDefaultCaixa().id;
            var receita = Lanca(80, 6, contaCaixa, aberto.id);
            var despesa = Lanca(30, 7, contaCaixa, aberto.id);
            // A second credit is made only so that it can be cancelled and shown to drop out of
            // the totals.
            var cancelado = Lanca(20, 6, contaCaixa, aberto.id);
            Assert.Equal("C", receita.ind_cred_deb);
            Assert.Equal("D", despesa.ind_cred_deb);
            // Cancelling happens while the register is still open, so the entry can still change
            // and ends up CAN.
            new LancamentoCaixaController().CancelaLancamentosCaixa(cancelado.id);

            Assert.True(controller.CaixaAberto());
            // The credit total is 80 and not 100: the cancelled 20 is left out.
            Assert.Equal(80, controller.CalculaCreditosCaixa());
            Assert.Equal(30, controller.CalculaDebitosCaixa());

            // CaixaView.btnFecharCaixa: bloqueia os lançamentos e fecha o caixa aberto.
            new LancamentoCaixaController().BloqueiaLancamentosCaixa(aberto.id);
            controller.FechaCaixaAberto();

            Caixa fechado = controller.GetCaixaById(aberto.id);
            Assert.Equal("F", fechado.situacao);
            // The expected 50 is the 80 credited minus the 30 debited, with the cancelled 20 left
            // out.
            Assert.Equal(50, fechado.sld_final);
            Assert.Equal(DateTime.Today, fechado.dt_fechamento.Date);
            Assert.Null(controller.GetCaixaAberto());
            Assert.Equal("BLQ", Status(receita.id));
            Assert.Equal("BLQ", Status(despesa.id));
            Assert.Equal("CAN", Status(cancelado.id));

            // Lançamento bloqueado não se cancela mais.
            new LancamentoCaixaController().CancelaLancamentosCaixa(receita.id);
            // Cancelling a blocked entry leaves its status at BLQ.
            Assert.Equal("BLQ", Status(receita.id));
        }

        [Fact]
        public void LancamentoAvulsoGanhaNumeroSeguinteEHaTiposDeCreditoEDeDebito()
        {
            var controller = new LancamentoCaixaController();
            var tpmc = new TipoMvtoCaixaController();
            // LancamentoCaixaView enche o tipo pelo Crédito/Débito escolhido.
            var creditos = tpmc.GetTipoMvtoCaixaCredDeb("'C'");
            var debitos = tpmc.GetTipoMvtoCaixaCredDeb("'D'");
            // The seeded type codes are checked here: code 6 must be a credit type and code 2 a
            // debit type. Lanca relies on both of them.
            Assert.Contains(creditos, x => x.codigo == 6);
            Assert.All(creditos, x => Assert.Equal("C", x.ind_cred_deb));
            Assert.Contains(debitos, x => x.codigo == 2);
            Assert.All(debitos, x => Assert.Equal("D", x.ind_cred_deb));

            long conta = new ContaModel().GetContaByCodigo(2).id;
            // The next number is read before saving, so the two entries saved right after must
            // take that number and the one after it.
            long numero = controller.GetProximoNumLcto();
            var deposito = Lanca(120, 6, conta);
            var retirada = Lanca(45, 2, conta);
            Assert.Equal(numero, deposito.num_lcto);
            Assert.Equal(numero + 1, retirada.num_lcto);

            // Depois de gravar, a tela busca o id pelo número.
            var lido = controller.GetLancamentoByNumLcto(retirada.num_lcto);
            Assert.Equal(retirada.id, lido.id);
            Assert.Equal("D", lido.ind_cred_deb);
            Assert.Equal(Tipo(2).id, lido.tipo_mvto_caixa_id);
            Assert.Equal(conta, lido.conta_id);
            // When no entry has the number, the lookup gives an empty entry with id 0 and not
            // null.
            Assert.Equal(0, controller.GetLancamentoByNumLcto(-1).id);
        }

        [Fact]
        public void ValeAoProfissionalUsaOTipoDoParametro0007OuOPrimeiroDebito()
        {
            var controller = new LancamentoCaixaController();
            var tipos = controller.GetTiposMovimentoValeProfissional();
            // With the parameter at its seeded value, exactly one type comes back, and it has code
            // 3.
            Assert.Equal(3, Assert.Single(tipos).codigo);

            // Parâmetro apontando para um tipo de crédito: cai no primeiro tipo de débito.
            BancoDeTeste.Executa("UPDATE `" + BancoDeTeste.BANCO + "`.tparametros SET resposta = '6' WHERE codigo = '0007'");
            try
            {
                // The expected fallback is the first row of the debit list, in the order that
                // GetTipoMvtoCaixaCredDeb returns it.
                var primeiroDebito = new TipoMvtoCaixaController().GetTipoMvtoCaixaCredDeb("'D'")[0];
                Assert.Equal(primeiroDebito.id, Assert.Single(controller.GetTiposMovimentoValeProfissional()).id);
            }
            finally
            {
                BancoDeTeste.Executa("UPDATE `" + BancoDeTeste.BANCO + "`.tparametros SET resposta = '3' WHERE codigo = '0007'");
            }
        }

        [Fact]
        public void ContaNovaRecebeCodigoSeguinteEGravaComAListaSemDescricaoNao()
        {
            var controller = new ContaController();
            // The count is taken after a fresh load, so the new blank account is the only
            // difference.
            controller.ListContasRefresh();
            int antes = controller.listContas.Count;
            Conta nova = controller.Novo();
            Assert.Equal(controller.GetProximoCodigo(), nova.codigo);
            // Só uma conta nova por vez.
            Assert.Same(nova, controller.Novo());
            Assert.Equal(antes + 1, controller.listContas.Count);

            // ContaController.SalvaLista recusa conta sem descrição.
            Assert.NotNull(nova.ValidaObjeto());
            nova.descricao = "Conta I7";
            Assert.Null(nova.ValidaObjeto());
            try
            {
                // The whole list is saved, including every account already stored; the count that
                // follows shows that none of them is duplicated.
                new ContaModel().MODEL_AtualizaListaSemConfirmacao("tcontas", controller.listContas);

                controller.ListContasRefresh();
                Assert.Equal(antes + 1, controller.listContas.Count);
                Assert.Equal("Conta I7", controller.GetContaByCodigo(nova.codigo).descricao);
            }
            finally
            {
                // Cleanup runs even when an assertion fails, because InicioTests counts the rows
                // in tcontas.
                Apaga("tcontas", "descricao = 'Conta I7'");
            }
            // The default register account and the default cash-withdrawal account are looked up
            // here and checked by their descriptions.
            Assert.Equal("Caixa", new ContaModel().ContaDefaultCaixa().descricao);
            Assert.Equal("Cofre", new ContaModel().ContaDefaultSangria().descricao);
        }

        [Fact]
        public void TransferenciaLancaDebitoNaOrigemCreditoNoDestinoECancelaOsDoisJuntos()
        {
            // Conta com código diferente do id: TransferenciaContasView procura as contas pelo
            // código (GetConta), e é o código que as telas lhe passam.
            var origem = new Conta { codigo = 9701, descricao = "Origem I7" };
            // The account is saved with code 9701, so that its code and its row id differ and a
            // lookup by the wrong key can be told apart.
            new ContaModel().MODEL_SalvaSemConfirmacao(origem);
            try
            {
                Assert.NotEqual(origem.codigo, origem.id);
                var controller = new LancamentoCaixaController();
                Assert.Equal(origem.id, controller.GetConta(origem.codigo).id);
                // Passing the id instead of the code returns some other account, which shows that
                // GetConta searches by code.
                Assert.NotEqual(origem.id, controller.GetConta(origem.id).id);
                Conta destino = controller.GetConta(2);

                // LancamentoCaixaModel.SalvaTransferenciaContas depois da confirmação.
                var model = controller.model;
                var lctoOrigem = model.GetNewLancamento(70, Tipo(10).id, origem.id, "Transf I7");
                var lctoDestino = model.GetNewLancamento(70, Tipo(10).id, destino.id, "Transf I7");
                // Both sides use the same movement type. The credit or debit flag is overwritten
                // after GetNewLancamento, so the source is a debit and the destination a credit.
                lctoOrigem.ind_cred_deb = "D";
                lctoDestino.ind_cred_deb = "C";
                model.MODEL_SalvaSemConfirmacao(lctoOrigem);
                model.MODEL_SalvaSemConfirmacao(lctoDestino);
                // The history row links the two entries, and both GetLancamentosDerivados and the
                // joint cancel use this link.
                model.MODEL_SalvaSemConfirmacao("thist_transferencias_contas",
                    new HistTranfereciaConta { lcto_fluxo_caixa_orig = lctoOrigem.id, lcto_fluxo_caixa_dest = lctoDestino.id }, "id");

                // Asked from the destination side, the derived list holds both entries of the
                // transfer. They are sorted by id before the compare.
                Assert.Equal(new[] { lctoOrigem.id, lctoDestino.id }, model.GetLancamentosDerivados(lctoDestino.id).Select(x => x.id).OrderBy(x => x));
                // An entry that is not in any transfer has only itself in its derived list.
                Assert.Single(model.GetLancamentosDerivados(Lanca(5, 6, origem.id).id));

                // Cancelling the source also cancels the linked destination.
                controller.CancelaLancamentosCaixa(lctoOrigem.id);
                Assert.Equal("CAN", Status(lctoOrigem.id));
                Assert.Equal("CAN", Status(lctoDestino.id));
            }
            finally
            {
                Apaga("tcontas", "codigo = 9701");
            }
        }

        [Fact]
        public void TransferenciaComUmLadoBloqueadoNaoTemSoOOutroLadoCancelado()
        {
            // Origem no caixa que fechou (bloqueada), destino sem caixa (ainda incluído).
            long conta = new ContaModel().GetContaByCodigo(2).id;
            // The source entry is placed in register 99029, which no register uses, so blocking
            // that register blocks this one entry only.
            var origem = Lanca(40, 10, conta, 99029);
            var destino = Lanca(40, 10, conta);
            var controller = new LancamentoCaixaController();
            controller.model.MODEL_SalvaSemConfirmacao("thist_transferencias_contas",
                new HistTranfereciaConta { lcto_fluxo_caixa_orig = origem.id, lcto_fluxo_caixa_dest = destino.id }, "id");
            controller.BloqueiaLancamentosCaixa(99029);

            // The source is blocked, so asking to cancel the destination leaves both sides as they
            // were. The destination stays INC and is not cancelled on its own.
            controller.CancelaLancamentosCaixa(destino.id);
            Assert.Equal("INC", Status(destino.id));
        }

        [Fact]
        public void FluxoDeCaixaSaldoAteADataSaoCreditosMenosDebitosAntesDelaSemCancelados()
        {
            long conta = new ContaModel().GetContaByCodigo(2).id;
            var controller = new LancamentoCaixaController();
            // The balance up to a date counts only entries from before that date, so the 500
            // posted on that same day is not in it and the balance stays as before.
            double antes = controller.GetSaldoAteData(new DateTime(1985, 1, 1));
            Lanca(500, 6, conta, 0, new DateTime(1985, 1, 1));
            Lanca(200, 7, conta, 0, new DateTime(1985, 1, 10));
            // The 70 credit is cancelled at once, so it is not in the later balance.
            controller.CancelaLancamentosCaixa(Lanca(70, 6, conta, 0, new DateTime(1985, 1, 20)).id);
            Assert.Equal(antes, controller.GetSaldoAteData(new DateTime(1985, 1, 1)));
            // Up to February 1 the balance grows by 300: 500 credit minus 200 debit, with the
            // cancelled 70 left out. The 'antes' value holds whatever earlier test runs left
            // before 1985.
            Assert.Equal(antes + 300, controller.GetSaldoAteData(new DateTime(1985, 2, 1)));
        }

        [Fact]
        public void CaixaNovoAindaNaoGravadoNaoSomaLancamentosFeitosForaDeCaixa()
        {
            // The entry has no register, so its caixa id is 0, the same id that the unsaved
            // register below has.
            Lanca(59.5, 6, new ContaModel().GetContaByCodigo(2).id);
            // CaixaView.VIEW_SalvarDados calcula os saldos antes de gravar o caixa novo (id 0).
            var controller = new CaixaController();
            controller.Novo();
            controller.caixa.sld_inicial = 100;
            controller.CalcularSaldoCaixa();
            // The register balance stays 0, even with the 59.5 entry stored under caixa id 0 and
            // an opening balance of 100.
            Assert.Equal(0, controller.caixa.sld_caixa);
        }

        [Fact]
        public void TipoDeMovimentoNovoDaGradeEntraNaListaDoSeuCreditoOuDebito()
        {
            var controller = new TipoMvtoCaixaController();
            // An empty search text lists every type.
            var lista = controller.GetListTipoMvtoCaixa("");
            int antes = lista.Count;
            // CadastroTipoMvtoCaixaView: a linha nova recebe o próximo código; Salvar grava a
            // grade inteira.
            var novo = new TipoMovimento { codigo = controller.GetProximoCodigo(), descricao = "Receita I7", ind_cred_deb = "C", ind_ativo_inativo = 1 };
            lista.Add(novo);
            try
            {
                // The whole grid is saved. The new row has no id until then, and the test reads
                // novo.id afterwards.
                new TipoMvtoCaixaModel().MODEL_AtualizaListaSemConfirmacao("ttipos_mvto_caixa", lista);

                Assert.Equal(antes + 1, controller.GetListTipoMvtoCaixa("").Count);
                Assert.Equal(novo.id, Assert.Single(controller.GetListTipoMvtoCaixa("Receita I7")).id);
                Assert.Contains(controller.GetTipoMvtoCaixaCredDeb("'C'"), x => x.id == novo.id);
                Assert.DoesNotContain(controller.GetTipoMvtoCaixaCredDeb("'D'"), x => x.id == novo.id);

                // The same object is saved again with a different flag. The count that follows
                // stays at one above the start, so the second save updates the row found by id
                // instead of adding one.
                novo.ind_cred_deb = "D";
                new TipoMvtoCaixaModel().MODEL_AtualizaListaSemConfirmacao("ttipos_mvto_caixa", lista);
                Assert.Contains(controller.GetTipoMvtoCaixaCredDeb("'D'"), x => x.id == novo.id);
                Assert.Equal(antes + 1, controller.GetListTipoMvtoCaixa("").Count);
            }
            finally
            {
                // Cleanup is by description, because InicioTests counts the type rows.
                Apaga("ttipos_mvto_caixa", "descricao = 'Receita I7'");
            }
        }

        [Fact]
        public void GradeGravadaDepoisDeUmaBuscaNaoApagaOsTiposQueABuscaNaoMostra()
        {
            var controller = new TipoMvtoCaixaController();
            int antes = controller.GetListTipoMvtoCaixa("").Count;
            // CadastroTipoMvtoCaixaView: busca "Sangria", Salvar grava só as linhas da grade.
            new TipoMvtoCaixaModel().MODEL_AtualizaListaSemConfirmacao("ttipos_mvto_caixa", controller.GetListTipoMvtoCaixa("Sangria"));
            Assert.Equal(antes, controller.GetListTipoMvtoCaixa("").Count);
        }

        [Fact]
        public void TitulosGravadosSaoAchadosPorNumeroParcelaEPeriodos()
        {
            var model = new TitulosModel();
            var hoje = DateTime.Today;
            // Two installments of bill 9702 are saved, with due dates one and two months from
            // today.
            foreach (var parcela in new long[] { 1, 2 })
                model.MODEL_SalvaSemConfirmacao(new Titulo { tipo = "CP", numero_titulo = 9702, parcela = parcela, descricao = "Aluguel I7",
                    data_emissao = hoje, data_vencimento = hoje.AddMonths((int)parcela), valor = 500 });

            var controller = new TitulosController();
            // The arguments are the bill number, the installment number, the issue date range and
            // then the due date range. With installment 0 both installments come back.
            var todos = controller.GetListTitulos(9702, 0, hoje.AddDays(-1), hoje, hoje, hoje.AddMonths(3));
            Assert.Equal(2, todos.Count);
            Assert.All(todos, x => Assert.Equal(500, x.valor));
            var segunda = Assert.Single(controller.GetListTitulos(9702, 2, hoje.AddDays(-1), hoje, hoje, hoje.AddMonths(3)));
            Assert.Equal(hoje.AddMonths(2), segunda.data_vencimento);
            // A due date range of up to one month from today finds only installment 1.
            Assert.Single(controller.GetListTitulos(9702, 0, hoje, hoje, hoje, hoje.AddMonths(1)));
            // Emissão com início depois do fim não acha nada (ConsultaTituloViews passa início, fim).
            Assert.Empty(controller.GetListTitulos(9702, 0, hoje, hoje.AddDays(-1), hoje, hoje.AddMonths(3)));
            // GetTituloBy takes a column name and a value and returns the bill found by that
            // column.
            Assert.Equal("Aluguel I7", controller.GetTituloBy("numero_titulo", 9702).descricao);
        }
    }
}
