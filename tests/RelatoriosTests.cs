using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Xml.Linq;
using Core.HELPERS;
using Core.MVC;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Cadastros.Relatorio;
using Main.CONTROLLERS._Financeiro._Relatorios;
using Main.CONTROLLERS._Servicos._Relatorios;
using Main.CONTROLLERS._Suprimentos;
using Main.MODELS._Cadastros;
using Main.MODELS._Financeiro;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Os relatórios: cada um entrega a TelaReport (ou ComandaReportView) o layout embutido, o nome
    /// do conjunto de dados, os dados e os parâmetros. TelaReport é uma janela, então o SQL e os
    /// nomes que os controllers lhe passam são lidos das constantes do próprio método (IL) e o SQL
    /// roda aqui pelo mesmo MODEL().db.SelectDataTable que o controller usa.
    /// </summary>
    public class RelatoriosTests : IClassFixture<RelatoriosTests.Dados>
    {
        private readonly Dados linhas;

        public RelatoriosTests(Dados pDados)
        {
            linhas = pDados;
        }

        /// <summary>
        /// As linhas dos relatórios (códigos 99xx, datas de 2031), apagadas no fim da classe para
        /// não mudar as contagens dos outros testes.
        /// </summary>
        public class Dados : IDisposable
        {
            public readonly long comanda1, comanda2, caixa1, contaCaixa;

            public Dados()
            {
                BancoDeTeste.Garante();
                long corte = Insere("INSERT INTO tservicos (codigo, descricao, valor) VALUES (9901, 'Corte I9', 50)");
                long escova = Insere("INSERT INTO tservicos (codigo, descricao, valor) VALUES (9902, 'Escova I9', 30)");
                long ana = Insere("INSERT INTO tprofissionais (codigo, nome, ativo) VALUES (9901, 'Ana I9', 1)");
                long bia = Insere("INSERT INTO tprofissionais (codigo, nome, ativo) VALUES (9902, 'Bia I9', 1)");
                long carla = Insere("INSERT INTO tclientes (codigo, nome, telefone_pri) VALUES (9901, 'Carla I9', '1111')");
                long dora = Insere("INSERT INTO tclientes (codigo, nome) VALUES (9902, 'Dora I9')");
                Insere("INSERT INTO tclientes (codigo, nome) VALUES (9903, 'Eva I9')");

                comanda1 = Insere("INSERT INTO tcomandas (num_comanda, cliente_id, dt_emis, valor_total, valor_pago) VALUES (99001, " + carla + ", '2031-03-01', 130, 130)");
                comanda2 = Insere("INSERT INTO tcomandas (num_comanda, cliente_id, dt_emis, valor_total, valor_pago) VALUES (99002, " + dora + ", '2031-03-10', 30, 0)");
                long comanda3 = Insere("INSERT INTO tcomandas (num_comanda, cliente_id, dt_emis, valor_total, valor_pago) VALUES (99003, " + carla + ", '2031-04-01', 50, 50)");
                Insere("INSERT INTO titens_comanda (comanda_id, servico_id, profissional_id, valor_unitario, valor_comissao, data_movimento) VALUES "
                       + "(" + comanda1 + ", " + corte + ", " + ana + ", 50, 5, '2031-03-01'), (" + comanda1 + ", " + corte + ", " + ana + ", 50, 5, '2031-03-01'), ("
                       + comanda1 + ", " + escova + ", " + bia + ", 30, 3, '2031-03-01'), (" + comanda2 + ", " + escova + ", " + bia + ", 30, 3, '2031-03-10'), ("
                       + comanda3 + ", " + corte + ", " + ana + ", 50, 5, '2031-04-01')");

                contaCaixa = new ContaModel().ContaDefaultCaixa().id;
                caixa1 = Insere("INSERT INTO tcaixas (codigo, dt_abertura, sld_inicial, situacao) VALUES (9901, '2031-03-02', 100, 'F')");
                long caixa2 = Insere("INSERT INTO tcaixas (codigo, dt_abertura, sld_inicial, situacao) VALUES (9902, '2031-03-01', 10, 'F')");
                Insere("INSERT INTO tcaixas (codigo, dt_abertura, situacao) VALUES (9903, '2031-03-03', 'F')");
                Insere("INSERT INTO tlancamentos_fluxo_caixa (num_lcto, caixa_id, data_lcto, vlr_lcto, ind_cred_deb, status_lcto, descricao, conta_id) VALUES "
                       + "(99001, " + caixa1 + ", '2031-03-02', 50, 'C', 'INC', 'Recebimento I9', " + contaCaixa + "), (99002, " + caixa1 + ", '2031-03-02', 20, 'D', 'CAN', 'Despesa I9', " + contaCaixa
                       + "), (99003, " + caixa1 + ", '2031-03-02', 7, 'D', 'INC', 'Outra conta I9', " + (contaCaixa + 1000) + "), (99004, " + caixa2 + ", '2031-03-01', 10, 'C', 'INC', 'Abertura I9', " + contaCaixa + ")");

                long itemA = Insere("INSERT INTO titens (codigo, descricao, unidade_medida, preco_compra, preco_unitario, ativo) VALUES ('I9A', 'Shampoo I9', 'UN', 2, 5, 1)");
                long itemB = Insere("INSERT INTO titens (codigo, descricao, unidade_medida, preco_compra, preco_unitario, ativo) VALUES ('I9B', 'Creme I9', 'UN', 1, 3, 1)");
                Insere("INSERT INTO tmovimentos_estoque (item_id, tipo, quantidade, data_movimento) VALUES (" + itemA + ", 'E', 10, '2031-03-01'), (" + itemA + ", 'S', -3, '2031-03-05'), ("
                       + itemA + ", 'E', 100, '2031-05-01'), (" + itemB + ", 'E', 4, '2031-03-01')");
            }

            private static long Insere(string pSql) => Convert.ToInt64(BancoDeTeste.Escalar(pSql + "; SELECT LAST_INSERT_ID()"));

            public void Dispose()
            {
                BancoDeTeste.Escalar("DELETE FROM tmovimentos_estoque WHERE item_id IN (SELECT id FROM titens WHERE codigo IN ('I9A','I9B'));"
                    + " DELETE FROM titens WHERE codigo IN ('I9A','I9B');"
                    + " DELETE FROM tlancamentos_fluxo_caixa WHERE num_lcto BETWEEN 99001 AND 99004;"
                    + " DELETE FROM tcaixas WHERE codigo BETWEEN 9901 AND 9903;"
                    + " DELETE FROM titens_comanda WHERE comanda_id IN (SELECT id FROM tcomandas WHERE num_comanda BETWEEN 99001 AND 99003);"
                    + " DELETE FROM tcomandas WHERE num_comanda BETWEEN 99001 AND 99003;"
                    + " DELETE FROM tclientes WHERE codigo BETWEEN 9901 AND 9903;"
                    + " DELETE FROM tprofissionais WHERE codigo IN (9901, 9902);"
                    + " DELETE FROM tservicos WHERE codigo IN (9901, 9902)");
            }
        }

        /// <summary>
        /// As constantes de texto (ldstr) do corpo do método, na ordem do código, lidas do arquivo
        /// do assembly (sem carregar os tipos das variáveis locais, como TelaReport).
        /// </summary>
        private static List<string> Literais(Type pTipo, string pMetodo)
        {
            MethodInfo metodo = pTipo.GetMethod(pMetodo, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            using var pe = new PEReader(File.OpenRead(pTipo.Assembly.Location));
            MetadataReader meta = pe.GetMetadataReader();
            var definicao = meta.GetMethodDefinition((MethodDefinitionHandle)MetadataTokens.EntityHandle(metodo.MetadataToken));
            byte[] il = pe.GetMethodBody(definicao.RelativeVirtualAddress).GetILBytes();
            var literais = new List<string>();
            for (int i = 0; i + 4 < il.Length; i++)
                if (il[i] == 0x72 && il[i + 4] == 0x70)
                {
                    literais.Add(meta.GetUserString(MetadataTokens.UserStringHandle(BitConverter.ToInt32(il, i + 1) & 0xFFFFFF)));
                    i += 4;
                }
            return literais;
        }

        private static string Com(List<string> pLiterais, string pTrecho) => pLiterais.Single(l => l.Contains(pTrecho));

        /// <summary>
        /// O layout está embutido sob pRecurso, sua tabela e seu DataSet têm o nome pDataSet, cada
        /// campo lê uma das colunas/propriedades entregues e os parâmetros são os que o código põe.
        /// </summary>
        private static void ConfereLayout(string pRecurso, string pDataSet, IEnumerable<string> pColunas, params string[] pParametros)
        {
            Assembly programa = typeof(Cliente).Assembly;
            Assert.Contains(pRecurso, programa.GetManifestResourceNames());
            XDocument rdlc;
            using (var fluxo = programa.GetManifestResourceStream(pRecurso))
                rdlc = XDocument.Load(fluxo);
            var todos = rdlc.Descendants().ToList();
            Assert.Equal(new[] { pDataSet }, todos.Where(e => e.Name.LocalName == "DataSet").Select(e => (string)e.Attribute("Name")));
            Assert.All(todos.Where(e => e.Name.LocalName == "DataSetName"), e => Assert.Equal(pDataSet, e.Value));
            Assert.Empty(todos.Where(e => e.Name.LocalName == "DataField").Select(e => e.Value).Except(pColunas));
            Assert.Equal(pParametros.OrderBy(p => p), todos.Where(e => e.Name.LocalName == "ReportParameter").Select(e => (string)e.Attribute("Name")).OrderBy(p => p));
        }

        private static IEnumerable<string> Colunas(DataTable pDados) => pDados.Columns.Cast<DataColumn>().Select(c => c.ColumnName);

        private static IEnumerable<string> Propriedades(Type pTipo) => pTipo.GetProperties().Select(p => p.Name);

        private static DataTable Consulta(string pSql) => new MODEL().db.SelectDataTable(pSql);

        /// <summary>
        /// Relatórios → Relação de Clientes: RelatorioClienteController.ExecutaRelatorio com os
        /// clientes 9901-9903 e ordem por código. Eva não tem comanda e fica de fora.
        /// </summary>
        [Fact]
        public void RelacaoDeClientesTemUltimaVisitaDeCadaClienteNoLayoutDoCliente()
        {
            var literais = Literais(typeof(RelatorioClienteController), "ExecutaRelatorio");
            DataTable dados = RelacaoDeClientes("9901,9902,9903");

            Assert.Equal(new[] { "Carla I9", "Dora I9" }, dados.Rows.Cast<DataRow>().Select(r => (string)r["nome"]));
            Assert.Equal(new DateTime(2031, 4, 1), dados.Rows[0]["ultima_data"]);
            Assert.Equal("1111", dados.Rows[0]["telefone_pri"]);
            string layout = Com(literais, ".rdlc");
            ConfereLayout(layout, literais[literais.IndexOf(layout) + 1], Colunas(dados));
        }

        /// <summary>
        /// O SQL de RelatorioClienteController.ExecutaRelatorio com os filtros que ele monta dos
        /// intervalos de clientes e de serviços, em ordem de código.
        /// </summary>
        private static DataTable RelacaoDeClientes(string pClientes, string pServicos = null)
        {
            var literais = Literais(typeof(RelatorioClienteController), "ExecutaRelatorio");
            return Consulta(String.Format(Com(literais, "SELECT"), IntervaloHelper.FormataSQL(Com(literais, "AND cli.codigo"), pClientes)
                                          + IntervaloHelper.FormataSQL(Com(literais, "AND serv.codigo"), pServicos)) + Com(literais, "ORDER BY cli.codigo"));
        }

        /// <summary>
        /// Relação de Clientes com uma faixa de clientes digitada com vírgula no fim e uma de
        /// serviços: os clientes da faixa, pelos serviços da faixa.
        /// </summary>
        [Fact]
        public void RelacaoDeClientesFiltraFaixasDeCodigos()
        {
            DataTable dados = RelacaoDeClientes("9901-9902,", "9902-9902");

            Assert.Equal(new[] { "Carla I9|2031-03-01", "Dora I9|2031-03-10" },
                         dados.Rows.Cast<DataRow>().Select(r => r["nome"] + "|" + ((DateTime)r["ultima_data"]).ToString("yyyy-MM-dd")));
        }

        /// <summary>
        /// Relação de Clientes: Carla volta em maio para uma escova, depois dos cortes de março e
        /// abril; o último serviço dela é a escova.
        /// </summary>
        [Fact]
        public void RelacaoDeClientesMostraOServicoDaUltimaVisita()
        {
            long comanda = Convert.ToInt64(BancoDeTeste.Escalar("INSERT INTO tcomandas (num_comanda, cliente_id, dt_emis) SELECT 99009, id, '2031-05-01' FROM tclientes WHERE codigo = 9901; SELECT LAST_INSERT_ID()"));
            try
            {
                BancoDeTeste.Escalar("INSERT INTO titens_comanda (comanda_id, servico_id, profissional_id, valor_unitario) SELECT " + comanda
                                     + ", serv.id, prof.id, 50 FROM tservicos serv, tprofissionais prof WHERE serv.codigo = 9902 AND prof.codigo = 9902");

                Assert.Equal(new[] { "Escova I9", "Escova I9" }, RelacaoDeClientes("9901,9902").Rows.Cast<DataRow>().Select(r => (string)r["ultimo_servico"]));
            }
            finally
            {
                BancoDeTeste.Escalar("DELETE FROM titens_comanda WHERE comanda_id = " + comanda + "; DELETE FROM tcomandas WHERE id = " + comanda);
            }
        }

        /// <summary>
        /// Relatórios → Caixas: RelatorioCaixaController.ExecutaRelatorio com a faixa "9901-9902"
        /// mais o caixa 9903 escolhido (IntervaloHelper.Formata, como SelecionaCaixa), na ordem de
        /// abertura. O caixa sem lançamentos não sai (JOIN).
        /// </summary>
        [Fact]
        public void CaixasListaLancamentosDosCaixasDoIntervaloNaOrdemDeAbertura()
        {
            var literais = Literais(typeof(RelatorioCaixaController), "ExecutaRelatorio");
            string intervalo = IntervaloHelper.Formata("9901-9902", 9903);
            DataTable dados = Consulta(Com(literais, "SELECT") + IntervaloHelper.FormataSQL(Com(literais, "AND caixa.codigo"), intervalo) + Com(literais, "ORDER BY dt_abertura"));

            Assert.Equal(new long[] { 9902, 9901, 9901, 9901 }, dados.Rows.Cast<DataRow>().Select(r => (long)r["caixa_codigo"]));
            Assert.Equal(100.0, dados.Rows[1]["sld_inicial"]);
            string layout = Com(literais, ".rdlc");
            ConfereLayout(layout, literais[literais.IndexOf(layout) + 1], Colunas(dados));
        }

        /// <summary>
        /// Relatórios → Serviços por Profissional: quantidade e total por profissional e serviço
        /// em março, profissionais digitados com um código inválido no meio.
        /// </summary>
        [Fact]
        public void ServicosPorProfissionalSomaCadaServicoDoProfissionalNoPeriodo()
        {
            var tipo = typeof(RelatorioServicosProfissionalController);
            var literais = Literais(tipo, "ExecutaRelatorio");
            string codigos = (string)tipo.GetMethod("SomenteCodigos", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "9901, x ,9902" });
            DataTable dados = Consulta(Com(literais, "SELECT") + Com(literais, "prof.codigo IN") + codigos + ")"
                                       + Com(literais, "BETWEEN") + "2031-03-01" + "' AND '" + "2031-03-31" + "'" + Com(literais, "GROUP BY"));

            Assert.Equal("9901,9902", codigos);
            Assert.Equal(new[] { "9901 - Ana I9|9901 - Corte I9|2|100", "9902 - Bia I9|9902 - Escova I9|2|60" },
                         dados.Rows.Cast<DataRow>().Select(r => r["profissional"] + "|" + r["servico"] + "|" + r["qtde_total"] + "|" + r["valor_total"]));
            string layout = Com(literais, ".rdlc");
            ConfereLayout(layout, literais[literais.IndexOf(layout) + 1], Colunas(dados));
        }

        /// <summary>
        /// Serviços por Profissional: o mesmo serviço feito a preços diferentes no período soma os
        /// preços (50 + 40). Linhas próprias, apagadas no fim.
        /// </summary>
        [Fact]
        public void ServicosPorProfissionalSomaPrecosDiferentesDoMesmoServico()
        {
            long corte = Convert.ToInt64(BancoDeTeste.Escalar("SELECT id FROM tservicos WHERE codigo = 9901"));
            long caio = Convert.ToInt64(BancoDeTeste.Escalar("INSERT INTO tprofissionais (codigo, nome, ativo) VALUES (9931, 'Caio I31', 1); SELECT LAST_INSERT_ID()"));
            try
            {
                BancoDeTeste.Escalar("INSERT INTO titens_comanda (servico_id, profissional_id, valor_unitario, data_movimento) VALUES ("
                                     + corte + ", " + caio + ", 50, '2031-03-01'), (" + corte + ", " + caio + ", 40, '2031-03-02')");
                var literais = Literais(typeof(RelatorioServicosProfissionalController), "ExecutaRelatorio");
                DataTable dados = Consulta(Com(literais, "SELECT") + Com(literais, "prof.codigo IN") + "9931)" + Com(literais, "GROUP BY"));

                Assert.Equal(90.0, Convert.ToDouble(dados.Rows.Cast<DataRow>().Single()["valor_total"]));
            }
            finally
            {
                BancoDeTeste.Escalar("DELETE FROM titens_comanda WHERE profissional_id = " + caio + "; DELETE FROM tprofissionais WHERE id = " + caio);
            }
        }

        /// <summary>
        /// Relatórios → Serviços por Cliente: agrupado por cliente e serviço (agruparServico = 1,
        /// também o parâmetro do layout) e só por cliente.
        /// </summary>
        [Fact]
        public void ServicosPorClienteAgrupaPorServicoOuSoPorCliente()
        {
            var literais = Literais(typeof(RelatorioServicosClienteController), "ExecutaRelatorio");
            string consulta = Com(literais, "SELECT") + Com(literais, "WHERE") + Com(literais, "cliente.codigo IN").Substring(4) + "9901,9902" + ")";
            DataTable porServico = Consulta(consulta + Com(literais, "GROUP BY cliente, servico") + Com(literais, "ORDER BY cliente, valor_total"));
            DataTable porCliente = Consulta(consulta + literais.Single(l => l == " GROUP BY cliente") + Com(literais, "ORDER BY cliente, valor_total"));

            Assert.Equal(new[] { "9901 - Carla I9|9902 - Escova I9|1|30", "9901 - Carla I9|9901 - Corte I9|3|150", "9902 - Dora I9|9902 - Escova I9|1|30" },
                         porServico.Rows.Cast<DataRow>().Select(r => r["cliente"] + "|" + r["servico"] + "|" + r["qtde_total"] + "|" + r["valor_total"]));
            Assert.Equal(new[] { "9901 - Carla I9|4|180", "9902 - Dora I9|1|30" },
                         porCliente.Rows.Cast<DataRow>().Select(r => r["cliente"] + "|" + r["qtde_total"] + "|" + r["valor_total"]));
            string layout = Com(literais, ".rdlc");
            ConfereLayout(layout, literais[literais.IndexOf(layout) + 1], Colunas(porServico), Com(literais, "agrupar"));
        }

        /// <summary>
        /// Relatórios → Estoque: RelatorioEstoqueController.GetItensEstoque, que a tela entrega a
        /// TelaReport("Main.REPORTS.RSuprimentos.EstoqueReport.rdlc", "EstoqueReportDT", …). Códigos
        /// digitados com aspas e espaços; o movimento depois da data de referência não conta.
        /// </summary>
        [Fact]
        public void EstoqueDaSaldoEValoresNaDataDeReferencia()
        {
            var controller = new RelatorioEstoqueController { intervaloCodigosItem = " I9A , 'I9B'", dataReferencia = new DateTime(2031, 3, 31) };
            DataTable dados = controller.GetItensEstoque();

            Assert.Equal(new[] { "I9A|7|14|35", "I9B|4|4|12" },
                         dados.Rows.Cast<DataRow>().Select(r => r["codigo"] + "|" + r["saldo_estoque"] + "|" + r["tot_valor_compra"] + "|" + r["tot_valor_venda"]).OrderBy(x => x));
            ConfereLayout("Main.REPORTS.RSuprimentos.EstoqueReport.rdlc", "EstoqueReportDT", Colunas(dados));
        }

        /// <summary>
        /// Serviços → Relatório de Comandas: RelatorioComandaView pede a ComandaController.GetListComandas
        /// e ComandaReportView monta cada linha (ComandaReportViewObj) com o nome do cliente e o
        /// total de comissão, no data set "ComandaReportDataSet" do layout ComandaReport.rdlc.
        /// </summary>
        [Fact]
        public void RelatorioDeComandasTrazClienteEComissaoEFiltraPendencia()
        {
            var controller = new ComandaController();
            var todas = controller.GetListComandas("99001;99002,99003", null, null, null, DateTime.MinValue, DateTime.MaxValue, "");
            var devendo = controller.GetListComandas("99001,99002,99003", null, null, null, DateTime.MinValue, DateTime.MaxValue, "D");

            Assert.Equal(new long[] { 99001, 99002, 99003 }, todas.Select(c => c.num_comanda).OrderBy(n => n));
            Assert.Equal(new long[] { 99002 }, devendo.Select(c => c.num_comanda));
            Assert.Equal("CARLA I9", new ClienteModel().GetClienteById(todas.Single(c => c.num_comanda == 99001).cliente_id).nome);
            Assert.Equal(13.0, new ComandaModel().GetTotalComissaoItensComanda(linhas.comanda1));
            Assert.Equal(3.0, new ComandaModel().GetTotalComissaoItensComanda(linhas.comanda2));
            ConfereLayout("Main.REPORTS.RComanda.ComandaReport.rdlc", "ComandaReportDataSet", Propriedades(typeof(Main.REPORTS.RComanda.ComandaReportViewObj)));
        }

        /// <summary>
        /// Gerenciamento de Caixa → Relatório de Fechamento: a lista de LacamentosFluxoCaixaOBJ do
        /// caixa na conta padrão (o filtro de LancamentoCaixaModel.GetListLancamentosCaixa) vai a
        /// TelaReport("…FechamentoCaixaReport.rdlc", "dsFechamentoCaixaReport", …), cancelados inclusive.
        /// </summary>
        [Fact]
        public void FechamentoDeCaixaTemOsLancamentosDoCaixaNaContaPadrao()
        {
            var lancamentos = new LancamentoCaixaModel().MODEL_GetListWhere<LancamentosFluxoCaixa>(
                "caixa_id = " + linhas.caixa1 + " AND data_lcto BETWEEN '0001-01-01' AND '9999-12-31' AND conta_id = " + linhas.contaCaixa)
                .Select(l => new LacamentosFluxoCaixaOBJ(l)).ToList();

            Assert.Equal(new long[] { 99001, 99002 }, lancamentos.Select(l => l.num_lcto).OrderBy(n => n));
            Assert.Equal("Débito", lancamentos.Single(l => l.num_lcto == 99002).descricaoCredDeb);
            ConfereLayout("Main.REPORTS.RFinanceiro.FechamentoCaixaReport.rdlc", "dsFechamentoCaixaReport", Propriedades(typeof(LacamentosFluxoCaixaOBJ)));
        }
    }
}
