/*
 * Exercises the supplies module against the test database through the same controllers and models
 * the screens call. The helpers at the top build categories, items, suppliers and receipts, and
 * save them with the models' SemConfirmacao methods, skipping the confirmation prompts. Each test
 * then checks stock balances, purchase prices, sequential codes and query filters against what was
 * just written. Every name and description carries TAG, so searches and counts only see this
 * class's rows. Stock balances come from the rows in the movements table, so the order of inserts
 * in each test decides the expected numbers.
 */
using System;
using System.Globalization;
using System.Linq;
using Main.CONTROLLERS._Suprimentos;
using Main.MODELS._Cadastros;
using Main.MODELS._Suprimentos;
using Main.OBJETOS;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Suprimentos: itens, categorias, recebimento, consumo, ajuste, gerenciamento de estoque e
    /// consultas, pelos controllers e models que as telas chamam. Onde a tela pergunta antes de
    /// gravar (MODEL_Salva, SalvaRecebimento, SalvaMovimento), o teste faz as gravações que o
    /// método faz depois da pergunta.
    /// </summary>
    public class SuprimentosTests
    {
        /// <summary>
        /// Prefix for every description and name written here; searches and COUNT filters rely on
        /// it to isolate these rows from other data in the shared database.
        /// </summary>
        private const string TAG = "SUPR8";
        /// <summary>
        /// Movements table name shared by GravaRecebimento and by the tests that insert
        /// consumption, adjustment or loose entry rows directly.
        /// </summary>
        private static readonly string MOVIMENTOS = "tmovimentos_estoque";

        /// <summary>
        /// xUnit builds a new instance for each test, so Garante runs before every test rather than
        /// once for the class.
        /// </summary>
        public SuprimentosTests() { BancoDeTeste.Garante(); }

        /// <summary>
        /// Categoria com duas subcategorias, gravada como a tela de categorias grava.
        /// </summary>
        private static CategoriaItens NovaCategoria(string pDescricao)
        {
            var controller = new CategoriaItensController();
            // Novo resets the controller to an empty category; the two AdicionaSubcategoria calls
            // then append blank rows that are filled by index 0 and 1 below.
            controller.Novo();
            controller.categoriaitens.descricao = pDescricao;
            controller.AdicionaSubcategoria();
            controller.AdicionaSubcategoria();
            controller.listSubCategoriaItens[0].descricao = pDescricao + " SUB A";
            controller.listSubCategoriaItens[1].descricao = pDescricao + " SUB B";
            // A failed save fails the calling test here. After the save, categoriaitens carries
            // the generated id and codigo, which callers use to find the category again.
            Assert.True(controller.Salva());
            return controller.categoriaitens;
        }

        /// <summary>
        /// Item novo pela tela de itens: Novo, categoria e subcategoria escolhidas nas listas do
        /// controller, campos preenchidos e a gravação de controller.Salva sem a pergunta.
        /// </summary>
        private static Item NovoItem(CategoriaItens pCategoria, string pDescricao, float pPreco, bool pConsumo = false, bool pAtualizaPrecoCompra = false)
        {
            var controller = new ItemController();
            controller.Novo();
            // Single requires the category to be already saved and listed exactly once in the
            // controller's list loaded by Novo; choosing it fills listSubCategoriaItens, from
            // which the first entry is taken.
            controller.categoriaitens = controller.listCategoriaItens.Single(c => c.id == pCategoria.id);
            controller.subCategoriaItens = controller.listSubCategoriaItens.First();
            controller.item.descricao = pDescricao;
            controller.item.preco_unitario = pPreco;
            // The flags are stored as 1/0 integers; atualiza_preco_compra = 1 makes
            // GravaRecebimento overwrite the item's purchase price.
            controller.item.consumo = pConsumo ? 1 : 0;
            controller.item.atualiza_preco_compra = pAtualizaPrecoCompra ? 1 : 0;
            controller.model.MODEL_SalvaSemConfirmacao(controller.item);
            return controller.item;
        }

        private static Fornecedor NovoFornecedor(string pNome)
        {
            // The code is read from GetProximoCodigo before saving, as a new supplier gets on
            // screen.
            var fornecedor = new Fornecedor { codigo = new FornecedorModel().GetProximoCodigo(), nome = pNome };
            new FornecedorModel().MODEL_SalvaSemConfirmacao(fornecedor);
            return fornecedor;
        }

        /// <summary>
        /// As gravações de EstoqueModel.SalvaRecebimento depois da confirmação.
        /// </summary>
        private static long GravaRecebimento(Recebimento pRecebimento)
        {
            var model = new EstoqueModel();
            var itemModel = new ItemModel();
            // The header is saved first so its id can be stamped on every line as recebimento_id
            // before the lines are inserted.
            long id = model.MODEL_SalvaSemConfirmacao("trecebimentos", pRecebimento);
            foreach (var movimento in pRecebimento.obj_ListMovimentos)
            {
                movimento.recebimento_id = id;
                movimento.data_movimento = DateTime.Now;
                // The returned id is written back to the line, so the later list update and any
                // resave of the same receipt see the line as already stored.
                movimento.id = model.MODEL_SalvaSemConfirmacao(MOVIMENTOS, movimento);
                // Only items flagged atualiza_preco_compra take the line's unit value as
                // preco_compra; for example, shampoo received at 12.75 ends with preco_compra
                // 12.75, while creme keeps 0.
                if (itemModel.GetItemById(movimento.item_id).isAtualizaPrecoCompra())
                    itemModel.SetPrecoCompra(itemModel.GetItemById(movimento.item_id), movimento.valor_unitario);
            }
            // Reconciles the stored rows of this receipt with the in-memory list;
            // LinhaTiradaDoRecebimentoGravadoSaiDoEstoque relies on it so that a line removed from
            // the grid leaves the table.
            model.MODEL_AtualizaListaSemConfirmacao(MOVIMENTOS, pRecebimento.obj_ListMovimentos, "recebimento_id = " + id);
            return id;
        }

        /// <summary>
        /// Recebimento pela tela: Novo, fornecedor, documento, data e as linhas que AdicionaItem
        /// monta, com a quantidade digitada na grade.
        /// </summary>
        private static RecebimentoController NovoRecebimento(Fornecedor pFornecedor, long pDocumento, DateTime pData, params (Item item, double quantidade, double valor)[] pLinhas)
        {
            var controller = new RecebimentoController();
            controller.Novo();
            controller.recebimento.obj_Fornecedor = pFornecedor;
            controller.recebimento.numero_documento = pDocumento;
            controller.recebimento.data_entrada = pData;
            foreach (var linha in pLinhas)
            {
                var movimento = new MovimentoEstoque { obj_Item = linha.item, tipo = "E", valor_unitario = linha.item.preco_unitario };
                movimento.quantidade = linha.quantidade;
                movimento.valor_unitario = linha.valor;
                controller.recebimento.obj_ListMovimentos.Add(movimento);
            }
            return controller;
        }

        [Fact]
        public void CategoriaComSubcategoriasGravaPesquisaReabreAlteraEApaga()
        {
            var categoria = NovaCategoria(TAG + " CABELO");
            Assert.NotEqual(0, categoria.id);
            // Category codes are sequential, so the next code is the saved one plus one, as long
            // as no other category is created in between.
            Assert.Equal(categoria.codigo + 1, new CategoriaItensController().GetProximoCodigo());
            Assert.Equal(2, BancoDeTeste.Conta("SELECT COUNT(*) FROM tsub_categoria_itens WHERE categoria_itens_id = " + categoria.id));

            var tela = new CategoriaItensController();
            // The tagged description makes the search return exactly this category, which
            // Assert.Single requires.
            tela.ListCategoriaItensRefresh(TAG + " CABELO");
            var achada = Assert.Single(tela.listCategoriaItens);
            tela.SetCategoriaItens(achada);
            // Sorted by description because the test does not depend on the order the
            // subcategories are loaded in.
            Assert.Equal(new[] { TAG + " CABELO SUB A", TAG + " CABELO SUB B" }, tela.listSubCategoriaItens.Select(s => s.descricao).OrderBy(s => s));

            // A subcategoria tirada da grade sai do banco na gravação; a nova entra na categoria.
            tela.listSubCategoriaItens.RemoveAt(0);
            // After RemoveAt(0) only SUB B remains at index 0, so the new blank row lands at index
            // 1.
            tela.AdicionaSubcategoria();
            tela.listSubCategoriaItens[1].descricao = TAG + " CABELO SUB C";
            tela.Salva();
            // One removed and one added leaves the count at 2; the next query confirms the new row
            // is SUB C under the same category.
            Assert.Equal(2, BancoDeTeste.Conta("SELECT COUNT(*) FROM tsub_categoria_itens WHERE categoria_itens_id = " + categoria.id));
            Assert.Equal(1, BancoDeTeste.Conta("SELECT COUNT(*) FROM tsub_categoria_itens WHERE descricao = '" + TAG + " CABELO SUB C' AND categoria_itens_id = " + categoria.id));

            // A tela não grava sem descrição.
            var vazia = new CategoriaItensController();
            vazia.Novo();
            Assert.Equal("Descrição", vazia.categoriaitens.ValidaObjeto());

            // Deleting through the model leaves nothing for a search by the same description.
            Assert.True(tela.model.MODEL_DeletaSemConfirmacao(tela.categoriaitens));
            Assert.Empty(tela.GetListCategoriaItens(TAG + " CABELO"));
        }

        [Fact]
        public void ItemNovoComProximoCodigoCategoriaPrecosEFotoGravaPesquisaReabreEApaga()
        {
            var categoria = NovaCategoria(TAG + " UNHAS");
            var controller = new ItemController();
            controller.Novo();
            // The code proposed by Novo is kept to check both the reopened item and the next
            // sequence value.
            string codigo = controller.item.codigo;
            Assert.Equal(1, controller.item.ativo);
            controller.categoriaitens = controller.listCategoriaItens.Single(c => c.id == categoria.id);
            controller.subCategoriaItens = controller.listSubCategoriaItens.Single(s => s.descricao.EndsWith("SUB B"));
            controller.item.descricao = TAG + " esmalte vermelho";
            controller.item.preco_unitario = 12.5f;
            controller.item.preco_compra = 6.25f;
            controller.SetCaminhoImagem("/fotos/esmalte.png");
            controller.model.MODEL_SalvaSemConfirmacao(controller.item);
            NovoItem(categoria, TAG + " esmalte azul", 11f);

            // Two items are saved after Novo proposed the code, so the next code is two ahead; if
            // Novo proposed "15", GetProximoCodigo returns "17".
            Assert.Equal((long.Parse(codigo) + 2).ToString(), new ItemModel().GetProximoCodigo());
            var tela = new ItemController();
            tela.ListItensRefresh(TAG + " ESMALTE");
            Assert.Equal(2, tela.listItem.Count);
            // An empty filter lists every item, so only a lower bound can be asserted in a shared
            // database.
            tela.ListItensRefresh("");
            Assert.True(tela.listItem.Count >= 2);

            tela.SetItem(tela.GetListItens(TAG + " esmalte vermelho").Single());
            Assert.Equal(codigo, tela.item.codigo);
            Assert.Equal(TAG + " ESMALTE VERMELHO", tela.item.descricao);
            Assert.Equal(12.5f, tela.item.preco_unitario);
            Assert.Equal(6.25f, tela.item.preco_compra);
            Assert.Equal("/fotos/esmalte.png", tela.item.url_imagem);
            Assert.Equal(categoria.id, tela.categoriaitens.id);
            Assert.EndsWith("SUB B", tela.subCategoriaItens.descricao);
            // GetCategoriaItensSubCategoria resolves the category that owns the selected
            // subcategory.
            Assert.Equal(categoria.id, tela.GetCategoriaItensSubCategoria().id);

            Assert.True(tela.model.MODEL_DeletaSemConfirmacao(tela.item));
            // Only the blue polish remains under the same search after the red one is deleted.
            Assert.Single(tela.GetListItens(TAG + " ESMALTE"));
        }

        [Fact]
        public void RecebimentoDeFornecedorComDoisItensSobeEstoqueAtualizaPrecoDeCompraEReabre()
        {
            var categoria = NovaCategoria(TAG + " RECEB");
            var shampoo = NovoItem(categoria, TAG + " shampoo", 30f, pAtualizaPrecoCompra: true);
            var creme = NovoItem(categoria, TAG + " creme", 40f);
            var fornecedor = NovoFornecedor(TAG + " distribuidora");

            // Shampoo: 10 units at 12.75; creme: 4 units at 20, both from the same supplier.
            var controller = NovoRecebimento(fornecedor, 4401, new DateTime(2026, 3, 10), (shampoo, 10, 12.75), (creme, 4, 20));
            long codigo = controller.recebimento.codigo;
            Assert.Null(controller.recebimento.ValidaObjeto());
            Assert.True(controller.validaRegistroRecebimento());
            Assert.All(controller.recebimento.obj_ListMovimentos, m => Assert.Null(m.ValidaObjeto()));

            // O preço de compra sai como número SQL também com vírgula decimal (pt-BR).
            var cultura = CultureInfo.CurrentCulture;
            // pt-BR formats decimals with a comma; the save must still store 12.75 correctly, and
            // the finally block restores the culture even if saving throws.
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            try { controller.recebimento.id = GravaRecebimento(controller.recebimento); }
            finally { CultureInfo.CurrentCulture = cultura; }

            var estoque = new EstoqueModel();
            // The items are new, so each balance equals the quantity just received.
            Assert.Equal(10, estoque.GetSaldoItem(shampoo));
            Assert.Equal(4, estoque.GetSaldoItem(creme));
            Assert.Equal(12.75f, new ItemModel().GetItemById(shampoo.id).preco_compra);
            Assert.Equal(0f, new ItemModel().GetItemById(creme.id).preco_compra);
            var proximo = new RecebimentoController();
            proximo.Novo();
            // Receipt codes are sequential: a new screen proposes the saved code plus one.
            Assert.Equal(codigo + 1, proximo.recebimento.codigo);

            // Aberto pela consulta de recebimentos.
            var aberto = new RecebimentoController { recebimento = new Recebimento { id = controller.recebimento.id } };
            aberto.RecebimentoRefresh();
            Assert.Equal(TAG + " DISTRIBUIDORA", aberto.recebimento.obj_Fornecedor.nome);
            Assert.Equal(new DateTime(2026, 3, 10), aberto.recebimento.data_entrada);
            Assert.Equal(4401, aberto.recebimento.numero_documento);
            // The total is the sum of quantity times unit value: 10 × 12.75 + 4 × 20 = 127.5 + 80
            // = 207.5, compared to 3 decimal places.
            Assert.Equal(10 * 12.75 + 4 * 20, aberto.recebimento.obj_ValorTotal, 3);
            Assert.Equal(new[] { TAG + " CREME", TAG + " SHAMPOO" }, aberto.recebimento.obj_ListMovimentos.Select(m => m.obj_Item.descricao).OrderBy(d => d));

            // Sem fornecedor ou com linha sem quantidade a tela não grava.
            var errado = NovoRecebimento(null, 1, DateTime.Today, (creme, 0, 20));
            Assert.Equal("Fornecedor deve ser inserido", errado.recebimento.ValidaObjeto());
            Assert.Equal("Quantidade deve ser inserida.", errado.recebimento.obj_ListMovimentos[0].ValidaObjeto());
        }

        [Fact]
        public void RecebimentoApagadoLevaSuasLinhasDoEstoque()
        {
            var secador = NovoItem(NovaCategoria(TAG + " APAGA"), TAG + " secador", 90f);
            var recebimento = NovoRecebimento(NovoFornecedor(TAG + " apaga"), 4403, DateTime.Today, (secador, 30, 50)).recebimento;
            recebimento.id = GravaRecebimento(recebimento);

            // Recebimento de Itens → Apagar, depois da confirmação.
            Assert.True(new EstoqueModel().DeletaRecebimento(recebimento));
            // The receipt held the only movement of the hair dryer, so deleting it brings the
            // balance from 30 back to 0.
            Assert.Equal(0, new EstoqueModel().GetSaldoItem(secador));
        }

        [Fact]
        public void LinhaTiradaDoRecebimentoGravadoSaiDoEstoque()
        {
            var pente = NovoItem(NovaCategoria(TAG + " LINHA"), TAG + " pente", 8f);
            // Two lines of the same item, 50 and 30, give a balance of 80 before the change.
            var recebimento = NovoRecebimento(NovoFornecedor(TAG + " linha"), 4404, DateTime.Today, (pente, 50, 3), (pente, 30, 3)).recebimento;
            long id = GravaRecebimento(recebimento);

            // Reaberto pela consulta, a linha de 30 é removida da grade e o recebimento gravado.
            var aberto = new RecebimentoController { recebimento = new Recebimento { id = id } };
            aberto.RecebimentoRefresh();
            // The quantity identifies the 30-unit line; resaving the receipt must remove that row
            // from the table.
            aberto.recebimento.obj_ListMovimentos.RemoveAll(m => m.quantidade == 30);
            GravaRecebimento(aberto.recebimento);

            // Only the 50-unit line is left, in the balance and in the reloaded grid.
            Assert.Equal(50, new EstoqueModel().GetSaldoItem(pente));
            aberto.RecebimentoRefresh();
            Assert.Single(aberto.recebimento.obj_ListMovimentos);
        }

        [Fact]
        public void GerenciamentoMostraOSaldoNovoDepoisDoAjuste()
        {
            var gel = NovoItem(NovaCategoria(TAG + " SALDO"), TAG + " gel", 7f);
            GravaRecebimento(NovoRecebimento(NovoFornecedor(TAG + " saldo"), 4405, DateTime.Today, (gel, 5, 2)).recebimento);
            // O item escolhido na tela, com o saldo que SelecionaItem calcula.
            var gerenciamento = new GerenciamentoEstoqueController { item = gel, estoqueAtual = 5 };

            // Ajuste de 5 para 7 gravado pela janela aberta do gerenciamento, que depois recarrega.
            new EstoqueModel().MODEL_SalvaSemConfirmacao(MOVIMENTOS, new MovimentoEstoque { item_id = gel.id, tipo = "E", quantidade = 2, data_movimento = DateTime.Now });
            // Refresh recomputes estoqueAtual from the movements, replacing the 5 set by hand: 5
            // received plus the 2-unit adjustment entry gives 7.
            gerenciamento.ListMovimentosEstoqueRefresh();
            Assert.Equal(7, gerenciamento.estoqueAtual);
        }

        [Fact]
        public void ConsumoEAjusteBaixamEAcertamOSaldoEOGerenciamentoMostraOsMovimentos()
        {
            var categoria = NovaCategoria(TAG + " CONSUMO");
            var luva = NovoItem(categoria, TAG + " luva", 2f, pConsumo: true);
            var algodao = NovoItem(categoria, TAG + " algodao", 5f, pConsumo: true);
            GravaRecebimento(NovoRecebimento(NovoFornecedor(TAG + " luvas"), 4402, DateTime.Today, (luva, 50, 1), (algodao, 8, 3)).recebimento);
            var estoque = new EstoqueModel();

            // Consumo de Material aberto do gerenciamento com o item: saldo atual e baixa.
            var consumo = new ConsumoEstoqueController();
            // Novo prepares a consumption movement; the item is set both as the selection and on
            // the movement before the balance is read.
            consumo.Novo();
            consumo.itemSelecionado = luva;
            consumo.movimento.obj_Item = luva;
            // The balance comes from the stored movements: 50 gloves received.
            consumo.AtualizaSaldoAtual();
            Assert.Equal(50, consumo.saldoAtual);
            consumo.movimento.quantidade = 6;
            Assert.True(consumo.ValidaConsumo());
            // The consumption line is valued at the item's sale price, 2 for the gloves.
            consumo.movimento.valor_unitario = consumo.movimento.obj_Item.preco_unitario;
            estoque.MODEL_SalvaSemConfirmacao(MOVIMENTOS, consumo.movimento);
            Assert.Equal(44, estoque.GetSaldoItem(luva));
            // The consumption row is stored with a negative quantity (-6 for 6 typed), and the
            // balance drops from 50 to 44.
            Assert.Equal(-6, Convert.ToDouble(BancoDeTeste.Escalar("SELECT quantidade FROM tmovimentos_estoque WHERE tipo = 'C' AND item_id = " + luva.id)));

            // Ajuste de Estoque aberto do gerenciamento: o saldo atual vem do item recebido.
            var ajuste = new AjusteEstoqueController();
            ajuste.Novo();
            ajuste.itemSelecionado = algodao;
            ajuste.AtualizaSaldoAtual();
            // The starting balance is the 8 cotton units received.
            Assert.Equal(8, ajuste.saldoAtual);
            ajuste.saldoCorreto = 5;
            Assert.True(ajuste.ValidaAjuste());
            // SalvaAjuste grava saldoAtual - saldoCorreto como saída "S".
            estoque.MODEL_SalvaSemConfirmacao(MOVIMENTOS, new MovimentoEstoque { item_id = algodao.id, tipo = "S", quantidade = 3, data_movimento = DateTime.Now });
            // An outflow of 8 - 5 = 3 brings the stored balance to the correct count of 5.
            Assert.Equal(5, estoque.GetSaldoItem(algodao));

            var gerenciamento = new GerenciamentoEstoqueController { item = luva };
            gerenciamento.ListMovimentosEstoqueRefresh();
            // Each movement is described by its type; only the gloves' two rows appear, compared
            // as sorted "description:quantity" strings.
            Assert.Equal(new[] { "Consumo de Material:-6", "Entrada por Recebimento de Item:50" },
                gerenciamento.listMovimentosEstoque.Select(m => m.obj_Descricao + ":" + m.quantidade).OrderBy(s => s));
            // Counting every movement up to now gives the same 44 as the current balance.
            Assert.Equal(44, estoque.GetSaldoItemEstqDataReferencia(luva, DateTime.Now));
        }

        [Fact]
        public void MovimentacaoDoItemParteDoSaldoAnteriorAoPeriodo()
        {
            var tinta = NovoItem(NovaCategoria(TAG + " MOVIM"), TAG + " tinta", 9f);
            var estoque = new EstoqueModel();
            // Movements: 7 received five days ago, 10 two days ago, and 4 consumed today.
            estoque.MODEL_SalvaSemConfirmacao(MOVIMENTOS, new MovimentoEstoque { item_id = tinta.id, tipo = "E", quantidade = 7, data_movimento = DateTime.Today.AddDays(-5) });
            estoque.MODEL_SalvaSemConfirmacao(MOVIMENTOS, new MovimentoEstoque { item_id = tinta.id, tipo = "E", quantidade = 10, data_movimento = DateTime.Today.AddDays(-2) });
            estoque.MODEL_SalvaSemConfirmacao(MOVIMENTOS, new MovimentoEstoque { item_id = tinta.id, tipo = "C", quantidade = 4, data_movimento = DateTime.Today });

            var consulta = new ConsultaMovimentacaoItensController { item = tinta, dataMovimentoIni = DateTime.Today.AddDays(-2), dataMovimentoFim = DateTime.Today };
            consulta.ExecutaPesquisa();
            // The period starts two days ago, so only the 7 from before it make up the initial
            // balance; 7 + 10 - 4 gives 13 at the end and now.
            Assert.Equal(7, consulta.estoqueInicial);
            Assert.Equal(13, consulta.estoqueFinal);
            Assert.Equal(13, consulta.estoqueAtual);
            // Saldo corrente de cada linha (guardado em valor_unitario): 7 + 10, - 4.
            Assert.Equal(new double[] { 17, 13 }, consulta.listMovimentosEstoque.Select(m => m.valor_unitario));

            // Como a tela abre: desde sempre até hoje.
            consulta.dataMovimentoIni = DateTime.MinValue;
            consulta.ExecutaPesquisa();
            Assert.Equal(0, consulta.estoqueInicial);
            Assert.Equal(new double[] { 7, 17, 13 }, consulta.listMovimentosEstoque.Select(m => m.valor_unitario));
        }

        [Fact]
        public void ConsultaDeRecebimentosFiltraPorCodigosDocumentoFornecedorEData()
        {
            var escova = NovoItem(NovaCategoria(TAG + " CONSULTA"), TAG + " escova", 15f);
            var ana = NovoFornecedor(TAG + " ana");
            var bia = NovoFornecedor(TAG + " bia");
            var r1 = NovoRecebimento(ana, 7701, new DateTime(2026, 1, 5), (escova, 2, 10)).recebimento;
            GravaRecebimento(r1);
            var r2 = NovoRecebimento(ana, 7702, new DateTime(2026, 2, 5), (escova, 3, 10)).recebimento;
            GravaRecebimento(r2);
            var r3 = NovoRecebimento(bia, 7703, new DateTime(2026, 2, 6), (escova, 1, 10)).recebimento;
            GravaRecebimento(r3);

            long[] Busca(Action<ConsultaEntradaItensController> pFiltro)
            {
                // Each search starts from a fresh query whose end date is now; the result keeps
                // only this test's document numbers, sorted, so other receipts in the database
                // don't matter.
                var consulta = new ConsultaEntradaItensController { DataEntradaFim = DateTime.Now };
                pFiltro(consulta);
                consulta.ListRecebimentosRefresh();
                return consulta.listRecebimentos.Select(r => r.numero_documento).Where(d => d >= 7701 && d <= 7703).OrderBy(d => d).ToArray();
            }

            // A comma-separated list of receipt codes selects exactly those receipts, here the
            // first and third.
            Assert.Equal(new long[] { 7701, 7703 }, Busca(c => c.intervaloCodigosRecebimento = r1.codigo + ", " + r3.codigo));
            Assert.Equal(new long[] { 7702 }, Busca(c => c.intervaloNumerosDocumentos = "7702"));
            Assert.Equal(new long[] { 7701, 7702 }, Busca(c => c.fornecedor = ana));
            // A February range excludes the January receipt and keeps the other two, whatever the
            // supplier.
            Assert.Equal(new long[] { 7702, 7703 }, Busca(c => { c.DataEntradaIni = new DateTime(2026, 2, 1); c.DataEntradaFim = new DateTime(2026, 2, 28); }));
            // With no filter but the end date, all three receipts are returned.
            Assert.Equal(new long[] { 7701, 7702, 7703 }, Busca(c => { }));

            var consultaTotal = new ConsultaEntradaItensController { DataEntradaFim = DateTime.Now, intervaloNumerosDocumentos = "7702" };
            consultaTotal.ListRecebimentosRefresh();
            // Receipt 7702 holds 3 brushes at 10 each, so its total is 30.
            Assert.Equal(30, consultaTotal.listRecebimentos.Single().obj_ValorTotal, 3);
        }
    }
}
