/*
 * Exercises the service area against the shared test database through the same controller and
 * model calls the screens make. It covers building the day's schedule grid, finding an occupied
 * slot, validating a booking, selling a package and tracking its pending items, and recording
 * commission payments. Each test creates its own professionals, clients and services with names in
 * its own number range, so rows left by other tests do not match its queries. NovaComanda writes
 * comandas in the order the model needs: header first, then items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Servicos;
using Main.MODELS._Cadastros;
using Main.MODELS._Financeiro;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Serviços: agenda do dia e marcação de horários, pacotes vendidos a clientes e o que resta
    /// usar, comissões a pagar e seu pagamento. Linhas próprias com códigos 62xx.
    /// </summary>
    public class AgendaPacotesComissoesTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. Garante
        /// recreates the database only the first time.
        /// </summary>
        public AgendaPacotesComissoesTests() { BancoDeTeste.Garante(); }

        /// <summary>Comanda gravada pelas chamadas do ComandaModel, com os itens dados.</summary>
        private static Comanda NovaComanda(Cliente pCliente, List<ItensComanda> pItens, long pNumPacote = 0)
        {
            // The comanda number comes from the model, so consecutive calls get consecutive
            // numbers.
            var model = new ComandaModel();
            var comanda = new Comanda
            {
                num_comanda = model.GetProximoNumeroComanda(),
                num_pacote = pNumPacote,
                cliente_id = pCliente.id,
                dt_emis = new DateTime(2031, 3, 3),
                valor_total = pItens.Sum(x => x.obj_valorTotal)
            };
            // The header is saved first so that comanda.id exists when SalvaItensComanda links the
            // lines to it. That call also gives each item its id, which the commission test uses
            // later.
            model.MODEL_SalvaSemConfirmacao(comanda);
            model.SalvaItensComanda(pItens, comanda);
            return comanda;
        }

        private static Horario Marcacao(Profissional pProf, Cliente pCli, Servico pServ, DateTime pData, TimeSpan pHora)
        {
            // Builds an unsaved booking; the caller decides which controller stores it.
            return new Horario { profissional_id = pProf.id, cliente_id = pCli.id, servicos_id = pServ.id, data = pData, hora_inicio = pHora, firme = 1 };
        }

        #region Agenda

        [Fact]
        public void AgendaDoDiaVemDosParametrosEMostraAsMarcacoesDoDiaPorProfissional()
        {
            var a = BancoDeTeste.NovoProfissional("PROF 6201");
            var b = BancoDeTeste.NovoProfissional("PROF 6202");
            var cli = BancoDeTeste.NovoCliente("CLIENTE 6201");
            var serv = BancoDeTeste.NovoServico("SERVICO 6201");
            var dia = new DateTime(2031, 3, 17);
            // The loop below books professional a at 09:00 and 09:30 only: the h < 10:00 bound
            // excludes 10:00 itself.
            var controller = new AgendaServicoController();

            // CadastroHorarioView: das 09:00 às 10:00 de 30 em 30 minutos, um horário por passo.
            for (var h = new TimeSpan(9, 0, 0); h < new TimeSpan(10, 0, 0); h += new TimeSpan(0, 30, 0))
                controller.SalvaHorario(Marcacao(a, cli, serv, dia, h));
            // Professional b is booked on the following day only, which checks that the grid is
            // filtered by date and leaves b's column empty.
            controller.SalvaHorario(Marcacao(b, cli, serv, dia.AddDays(1), new TimeSpan(9, 0, 0)));

            var grade = controller.GetMatrizHorariosParaServico(dia);

            // Parâmetros AGE padrão: início 6:00, fim 18:00, intervalo 00:30.
            Assert.Equal(24, grade.Count);
            // 06:00 to 18:00 in 30-minute steps is 12 hours × 2 = 24 rows, from 06:00 to 17:30.
            // The 18:00 end is not a row.
            Assert.Equal("06:00:00", grade[0].linhas);
            Assert.Equal("17:30:00", grade[23].linhas);
            // Column headers read "codigo-NAME", so their index picks each professional's cell in
            // every row.
            int colA = Array.IndexOf(grade[0].colunas, a.codigo + "-PROF 6201");
            int colB = Array.IndexOf(grade[0].colunas, b.codigo + "-PROF 6202");
            Assert.True(colA >= 0 && colB >= 0);

            var nove = grade.Single(x => x.linhas == "09:00:00");
            var noveMeia = grade.Single(x => x.linhas == "09:30:00");
            var dez = grade.Single(x => x.linhas == "10:00:00");
            Assert.Equal(cli.codigo + "-CLIENTE 6201", nove.linha_coluna_valor[colA]);
            Assert.Equal(cli.codigo + "-CLIENTE 6201", noveMeia.linha_coluna_valor[colA]);
            // 10:00 was never booked, so its cell is empty even though it follows two occupied
            // slots.
            Assert.Null(dez.linha_coluna_valor[colA]);
            Assert.Null(nove.linha_coluna_valor[colB]);

            // A célula ocupada leva o horário gravado; a livre, um horário novo daquele passo.
            var ocupado = (Horario)nove.objeto_valor[colA];
            // An occupied cell holds the stored booking with a non-zero id. Reloading it through
            // GetHorario returns the service it was saved with.
            Assert.NotEqual(0, ocupado.id);
            Assert.Equal(serv.id, controller.GetHorario(ocupado).servicos_id);
            var livre = (Horario)dez.objeto_valor[colA];
            // A free cell holds an unsaved Horario with id 0, prefilled with the professional, the
            // day and the row's time, ready to be booked.
            Assert.Equal(0, livre.id);
            Assert.Equal((a.id, dia, new TimeSpan(10, 0, 0)), (livre.profissional_id, livre.data, livre.hora_inicio));
        }

        [Fact]
        public void HorarioOcupadoEAchadoAntesDeGravarELivreNao()
        {
            var prof = BancoDeTeste.NovoProfissional("PROF 6203");
            var cli = BancoDeTeste.NovoCliente("CLIENTE 6203");
            var serv = BancoDeTeste.NovoServico("SERVICO 6203");
            var dia = new DateTime(2031, 3, 18);
            // The day has a single booking, at 11:00.
            new AgendaServicoController().SalvaHorario(Marcacao(prof, cli, serv, dia, new TimeSpan(11, 0, 0)));

            // A busca de SalvaHorario: achada, pergunta antes de sobrescrever o cliente.
            var model = new AgendaProfissionalModel();
            // With client 0 passed, the 11:00 booking is still found, and it reports the client it
            // was booked for.
            var local = model.GetHorario(serv.id, prof.id, 0, dia, new TimeSpan(11, 0, 0));
            Assert.NotNull(local);
            Assert.Equal(cli.id, local.cliente_id);
            // 30 minutes later there is no booking.
            Assert.Null(model.GetHorario(serv.id, prof.id, 0, dia, new TimeSpan(11, 30, 0)));

            // Pelos códigos, de início a fim: o primeiro horário do intervalo, nenhum depois do fim.
            new AgendaServicoController().SalvaHorario(Marcacao(prof, cli, serv, dia, new TimeSpan(9, 0, 0)));
            // The day now has 09:00 and 11:00. The 10:00–10:30 range contains neither, so the
            // result is null.
            Assert.Null(model.GetHorario(serv.codigo, prof.codigo, cli.codigo, dia, new TimeSpan(10, 0, 0), new TimeSpan(10, 30, 0)));
            // The 09:00–12:00 range contains both bookings; the earliest one, at 09:00, is
            // returned.
            Assert.Equal(new TimeSpan(9, 0, 0), model.GetHorario(serv.codigo, prof.codigo, cli.codigo, dia, new TimeSpan(9, 0, 0), new TimeSpan(12, 0, 0)).hora_inicio);
        }

        [Fact]
        public void MarcacaoSemCampoNomeiaOCampoQueFalta()
        {
            // All five fields are filled, so there is nothing to name.
            var completo = new Horario { profissional_id = 1, cliente_id = 1, servicos_id = 1, data = DateTime.Today, hora_inicio = new TimeSpan(9, 0, 0) };
            Assert.True(completo.IsValido());
            Assert.Null(completo.GetCampoInvalido());

            // Each incomplete booking lacks exactly one of client, service and professional, so
            // GetCampoInvalido names that one field.
            var semCliente = new Horario { profissional_id = 1, servicos_id = 1 };
            var semServico = new Horario { profissional_id = 1, cliente_id = 1 };
            var semProfissional = new Horario { cliente_id = 1, servicos_id = 1 };
            Assert.False(semCliente.IsValido());
            Assert.Equal("cliente", semCliente.GetCampoInvalido());
            Assert.Equal("serviço", semServico.GetCampoInvalido());
            Assert.Equal("profissional", semProfissional.GetCampoInvalido());
        }

        [Fact]
        public void AgendaComIntervaloZeroNaoTemHorariosEmVezDeTravar()
        {
            // Parâmetro AGE 0003 (intervalo) gravado como 00:00; volta ao valor de antes no fim.
            const string intervalo = " WHERE prefixo = 'AGE' AND codigo = '0003'";
            // The current value is read before being overwritten, so the finally block can restore
            // it. The agenda test depends on the default interval giving 24 rows.
            object antes = BancoDeTeste.Escalar("SELECT resposta FROM tparametros" + intervalo);
            BancoDeTeste.Escalar("UPDATE tparametros SET resposta = '00:00'" + intervalo);
            try
            {
                // Runs on a worker task so that a loop that never ends fails the 10-second Wait
                // instead of hanging the whole run.
                var horarios = System.Threading.Tasks.Task.Run(() => new AgendaProfissionalModel().GetHorariosTimeSpan());
                Assert.True(horarios.Wait(10000));
                // A zero interval yields no slots at all.
                Assert.Empty(horarios.Result);
            }
            finally
            {
                BancoDeTeste.Escalar("UPDATE tparametros SET resposta = '" + antes + "'" + intervalo);
            }
        }

        #endregion

        #region Pacotes

        [Fact]
        public void PacoteVendidoComProximoNumeroMostraOQueRestaUsar()
        {
            var cli = BancoDeTeste.NovoCliente("CLIENTE 6211");
            var prof = BancoDeTeste.NovoProfissional("PROF 6211");
            var s1 = BancoDeTeste.NovoServico("SERVICO 6211", 50);
            var s2 = BancoDeTeste.NovoServico("SERVICO 6212", 30);
            var pacoteModel = new PacoteModel();
            var pacote = new Pacote { codigo = 6211, descricao = "PACOTE 6211" };
            pacoteModel.MODEL_SalvaSemConfirmacao(pacote);
            // Two units of the first service at 50 and one of the second at 30.
            pacoteModel.SalvaItensPacote(new List<ItemPacote>
            {
                new ItemPacote { pacote_id = pacote.id, servico_id = s1.id, quantidade = 2, valor = 50 },
                new ItemPacote { pacote_id = pacote.id, servico_id = s2.id, quantidade = 1, valor = 30 }
            }, pacote);

            // Aux_LancaPacoteComandaVIEW: uma linha por unidade de cada item do pacote, pendente.
            var itensPacote = pacoteModel.GetItensDoPacote(pacote);
            Assert.Equal(new[] { "SERVICO 6211", "SERVICO 6212" }, itensPacote.Select(x => x.obj_Servico.descricao).OrderBy(x => x));
            // One ItensComanda per unit: a quantity of 2 and a quantity of 1 give 3 lines, each
            // with quantity 1 and realizado 0, all tied to the package.
            var linhas = itensPacote.SelectMany(i => Enumerable.Range(0, (int)i.quantidade).Select(_ => new ItensComanda
            {
                pacote_id = pacote.id, servico_id = i.servico_id, profissional_id = prof.id,
                valor_unitario = i.valor, quantidade = 1, realizado = 0, data_movimento = new DateTime(2031, 3, 3)
            })).ToList();
            var comandaModel = new ComandaModel();
            // The next package number is read before the sale. Saving a comanda with that number
            // moves the next one up by exactly one.
            long numero = comandaModel.GetProximoNumeroPacote();
            var venda = NovaComanda(cli, linhas, numero);
            Assert.Equal(numero + 1, comandaModel.GetProximoNumeroPacote());
            // Um serviço avulso já feito do mesmo cliente não é pendência.
            NovaComanda(cli, new List<ItensComanda> { new ItensComanda { servico_id = s1.id, profissional_id = prof.id, quantidade = 1, valor_unitario = 50, realizado = 1 } });

            var controller = new PacoteClienteController { clienteSelecionado = cli };
            controller.ListItensPendenteClienteRefresh();
            // Only the three unrealized package lines are listed, all from the sale's comanda.
            Assert.Equal(3, controller.itensComandaNaoRealizados.Count);
            Assert.All(controller.itensComandaNaoRealizados, x => Assert.Equal(venda.id, x.obj_Comanda.id));

            // "Marcar como realizado" e Salvar (SalvaItens grava pela ComandaModel).
            controller.itensComandaNaoRealizados[0].SetItemRealizado(true);
            // Persists the realizado flag set on the first line.
            comandaModel.AtualizaItensComanda(controller.itensComandaNaoRealizados);
            // Selecting the package before the refresh limits the list to it. Three lines minus
            // the one just realized leaves 2.
            controller.pacoteSelecionado = pacote;
            controller.ListItensPendenteClienteRefresh();
            Assert.Equal(2, controller.itensComandaNaoRealizados.Count);
        }

        #endregion

        #region Comissões

        [Fact]
        public void PagamentoDeComissaoGravaUmHistoricoPorItemNoProximoGrupo()
        {
            var prof = BancoDeTeste.NovoProfissional("PROF 6221");
            var cli = BancoDeTeste.NovoCliente("CLIENTE 6221");
            var serv = BancoDeTeste.NovoServico("SERVICO 6221");
            var itens = new List<ItensComanda>
            {
                new ItensComanda { servico_id = serv.id, profissional_id = prof.id, quantidade = 1, valor_unitario = 50, valor_comissao = 5, realizado = 1, data_movimento = new DateTime(2031, 3, 3) },
                new ItensComanda { servico_id = serv.id, profissional_id = prof.id, quantidade = 1, valor_unitario = 30, valor_comissao = 3, realizado = 1, data_movimento = new DateTime(2031, 3, 3) }
            };
            NovaComanda(cli, itens);

            // O que ComissaoModel.PagaComissao grava depois de confirmado, item a item.
            var model = new ComissaoModel();
            // The group is set one above the largest stored group, so this payment's rows are kept
            // apart from any earlier payment.
            long grupo = model.db.Max("thist_pagamentos_comissao", "grupo") + 1;
            foreach (var item in itens)
                model.MODEL_SalvaSemConfirmacao(new HistPagamentoComissao { profissional_id = item.profissional_id, titens_comanda_id = item.id, valor = item.valor_comissao, data = DateTime.Today, grupo = grupo });

            // The two commissions add up: 5 + 3 = 8.
            Assert.Equal(8.0, Convert.ToDouble(BancoDeTeste.Escalar($"SELECT SUM(valor) FROM thist_pagamentos_comissao WHERE profissional_id = {prof.id} AND grupo = {grupo}")));
            // The join through titens_comanda_id shows that both history rows point to real lines
            // of this professional.
            Assert.Equal(2L, Convert.ToInt64(BancoDeTeste.Escalar($"SELECT COUNT(*) FROM thist_pagamentos_comissao h JOIN titens_comanda i ON i.id = h.titens_comanda_id WHERE i.profissional_id = {prof.id}")));
        }

        #endregion
    }
}
