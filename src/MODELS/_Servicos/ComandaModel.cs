/*
 * Handles service orders ("comandas") and everything attached to them: order numbers, line items,
 * payments and search queries. Saving items records them under the order's id and then posts stock
 * movements. Saving payments stores the payment history and then creates or updates one cash-flow
 * entry per payment, which requires an open cash register. Most searches build SQL WHERE text from
 * optional filters, where each clause starts with " AND " and the first four characters are cut
 * off at the end. Several methods fill related objects (client, professional, service, order) on
 * each result row, either with one lookup per row or from lists loaded once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.DATABASE;
using Core.HELPERS;
using Main.MODELS._Auxiliares;
using Main.MODELS._Cadastros;
using Main.MODELS._Financeiro;
using Main.MODELS._Suprimentos;
using Main.OBJETOS;
using Main.VIEWS;
using Main.VIEWS._Financeiro;

namespace Main.MODELS._Servicos
{
  public class ComandaModel : Core.MVC.MODEL
  {
    private string TABELA = "tcomandas";
    private string TB_ITENS = "titens_comanda";
    private string TB_PAGAMENTOS = "thist_pagamentos_comanda";

    /// <summary>
    /// These helper models are created when each `ComandaModel` is constructed, before the
    /// constructor body runs, so the constructor can already use `parametrosModel` and
    /// `tipoMovCaixaModel`.
    /// </summary>
    private CaixaModel caixaModel = new CaixaModel();
    private TipoMvtoCaixaModel tipoMovCaixaModel = new TipoMvtoCaixaModel();
    private ParametrosModel parametrosModel = new ParametrosModel();
    private LancamentoCaixaModel lancamentoCaixaModel = new LancamentoCaixaModel();
    private DateTime hoje = DateTime.Today;

    /// <summary>
    /// Reads parameter "0006", parses it as a long (`long.Parse` throws if the value is not
    /// numeric) and looks up that movement type. If the type is missing, a message is shown, but
    /// construction still finishes and the default table is set.
    /// </summary>
    public ComandaModel() : base()
    {
      var tmpTipoMvto = tipoMovCaixaModel.GetTipoMvtoCaixaByCodigo(long.Parse(parametrosModel.GetParametro("0006")));

      if (tmpTipoMvto == null)
      {
        Mensagem.Show("Resposta para o retorno 0006 não foi encontrada. Verifique os cadastros auxiliares.");
      }

      MODEL_SetTabela(TABELA);
    }

    public long GetProximoNumeroComanda()
    {
      return db.GetProximo("num_comanda", TABELA);
    }

    /// <summary>
    /// Counts the rows with this number; any count above zero means the number is taken.
    /// </summary>
    public bool IsNumeroComandaDuplicado(long numComanda)
    {
      int response = db.Count(TABELA, "num_comanda = " + numComanda);
      return response > 0;
    }

    internal Comanda GetComandaByNumero(long numComanda)
    {
      return MODEL_Get<Comanda>("num_comanda = " + numComanda);
    }

    /// <summary>
    /// Expects a `Comanda`. A new order (id 0) whose number is already in use is rejected with a
    /// message and a return of 0 instead of an id; an existing order skips the check, so it can
    /// keep its own number.
    /// </summary>
    public override long MODEL_SalvaSemConfirmacao<T>(T pInstancia)
    {
      var comanda = pInstancia as Comanda;

      if (comanda.id == 0 && IsNumeroComandaDuplicado(comanda.num_comanda))
      {
        Mensagem.Show("Número de comanda já utilizado.");
        return 0;
      }

      return base.MODEL_SalvaSemConfirmacao<Comanda>(comanda);
    }

    /// <summary>
    /// Stamps each item with the order id first, because the list save replaces the items matching
    /// `comanda_id = &lt;id&gt;`. Stock movements are then posted from the list the save returns,
    /// not from the input list.
    /// </summary>
    internal void SalvaItensComanda(List<ItensComanda> itens, Comanda pComanda)
    {
      var estoqueModel = new EstoqueModel();

      for (int i = 0; i < itens.Count; i++) { itens[i].comanda_id = pComanda.id; }

      var itensSalvos = MODEL_AtualizaListaSemConfirmacao_Return<ItensComanda>(TB_ITENS, itens, String.Format("comanda_id = {0}", pComanda.id));

      // Only saved items with a nonzero item_id post a stock movement.
      foreach (var item in itensSalvos.Where(x => x.item_id != 0))
      {
        estoqueModel.SalvaMovimentoDeComanda(item);
      }
    }

    /// <summary>
    /// Saves each item on its own into the items table, without changing `comanda_id` and without
    /// posting stock movements.
    /// </summary>
    internal void AtualizaItensComanda(List<ItensComanda> itens)
    {
      foreach (var item in itens)
      {
        base.MODEL_SalvaSemConfirmacao<ItensComanda>(TB_ITENS, item);
      }
    }

    internal IEnumerable GetListComandas(DateTime dtInicio, DateTime dtFim)
    {
      return GetListComandas("", null, null, null, dtInicio, dtFim, "", false);
    }

    /// <summary>
    /// Empty, null or zero-id filters add nothing, but the date range is always added, so the WHERE
    /// text is never empty. Example: no filters gives " AND num_pacote = 0  AND dt_emis BETWEEN
    /// ...", and `Substring(4)` drops the leading " AND".
    /// </summary>
    internal IEnumerable GetListComandas(string pNumerosComanda, Cliente cliente, Profissional profissional, Servico servico, DateTime dtInicio, DateTime dtFim, string pTipoPendencia, bool pMostrarPacotes = false)
    {
      var vWhere = new System.Text.StringBuilder();
      var _whereItem = new System.Text.StringBuilder();

      if (!pMostrarPacotes)
      {
        vWhere.Append(" AND num_pacote = 0 ");
      }

      // Invalid entries are removed before the IN clause is built; if none are left, no number
      // filter is added.
      pNumerosComanda = FiltraListaNumeros(pNumerosComanda);

      if (!string.IsNullOrEmpty(pNumerosComanda))
      {
        vWhere.Append(string.Format(" AND num_comanda IN ({0})", pNumerosComanda));
      }

      if (cliente != null && cliente.id != 0)
      {
        vWhere.Append(" AND cliente_id = " + cliente.id);
      }

      vWhere.Append(string.Format(" AND dt_emis BETWEEN {0} AND {1} ", DataBaseAdapter.FormatDateToSql(dtInicio), DataBaseAdapter.FormatDateToSql(dtFim)));

      if (profissional != null && profissional.id != 0)
      {
        _whereItem.Append(" AND profissional_id = " + profissional.id);
      }

      if (servico != null && servico.id != 0)
      {
        _whereItem.Append(" AND servico_id = " + servico.id);
      }

      // Professional and service filters match orders that have at least one item meeting them.
      // Example: " AND profissional_id = 5 AND servico_id = 7" becomes "profissional_id = 5 AND
      // servico_id = 7" inside the EXISTS.
      if (_whereItem.Length > 0)
      {
        vWhere.Append(string.Format(" AND EXISTS (SELECT 1 \r\n" +
                                    "                                                          FROM titens_comanda \r\n" +
                                    "                                                          WHERE titens_comanda.comanda_id = tcomandas.id AND {0})", _whereItem.ToString().Substring(4)));

      }

      // Pending-balance filter: "N" means fully paid, "D" means total above paid, "C" means paid
      // above total, "A" means any difference; any other value adds no balance filter.
      if (pTipoPendencia == "N")
      {
        vWhere.Append(" AND valor_total = valor_pago");
      }

      if (pTipoPendencia == "D")
      {
        vWhere.Append(" AND valor_total > valor_pago");
      }

      if (pTipoPendencia == "C")
      {
        vWhere.Append(" AND valor_total < valor_pago");
      }

      if (pTipoPendencia == "A")
      {
        vWhere.Append(" AND valor_total <> valor_pago");
      }

      return MODEL_GetListWhere<Comanda>(vWhere.ToString().Substring(4));
    }


    /// <summary>
    /// Works like `GetListComandas`, but always limits the results to rows with a nonzero
    /// `num_pacote` and shows a wait window while the query runs.
    /// </summary>
    internal IEnumerable GetListPacotes(string pNumerosPacotes, Cliente cliente, Profissional profissional, Servico servico, DateTime dtInicio, DateTime dtFim, string pTipoPendencia)
    {
      var vWhere = new System.Text.StringBuilder();
      var _whereItem = new System.Text.StringBuilder();

      var espera = new EsperaProcessoView(0, 0.1, 1);
      espera.Show();
      espera.Processando("Buscando Profissionais");

      pNumerosPacotes = FiltraListaNumeros(pNumerosPacotes);

      vWhere.Append(" AND num_pacote <> 0 ");

      if (!string.IsNullOrEmpty(pNumerosPacotes))
      {
        vWhere.Append(string.Format(" AND num_pacote IN ({0})", pNumerosPacotes));
      }

      if (cliente != null && cliente.id != 0)
      {
        vWhere.Append(" AND cliente_id = " + cliente.id);
      }

      vWhere.Append(string.Format(" AND dt_emis BETWEEN {0} AND {1} ", DataBaseAdapter.FormatDateToSql(dtInicio), DataBaseAdapter.FormatDateToSql(dtFim)));

      if (profissional != null && profissional.id != 0)
      {
        _whereItem.Append(" AND profissional_id = " + profissional.id);
      }

      if (servico != null && servico.id != 0)
      {
        _whereItem.Append(" AND servico_id = " + servico.id);
      }

      if (_whereItem.Length > 0)
      {
        vWhere.Append(string.Format(" AND EXISTS (SELECT 1 \r\n" +
                                    "                                                          FROM titens_comanda \r\n" +
                                    "                                                          WHERE titens_comanda.comanda_id = tcomandas.id AND {0})", _whereItem.ToString().Substring(4)));

      }

      if (pTipoPendencia == "N")
      {
        vWhere.Append(" AND valor_total = valor_pago");
      }

      if (pTipoPendencia == "D")
      {
        vWhere.Append(" AND valor_total > valor_pago");
      }

      if (pTipoPendencia == "C")
      {
        vWhere.Append(" AND valor_total < valor_pago");
      }

      if (pTipoPendencia == "A")
      {
        vWhere.Append(" AND valor_total <> valor_pago");
      }

      var values = MODEL_GetListWhere<Comanda>(vWhere.ToString().Substring(4));
      espera.Close();

      return values;
    }

    /// <summary>
    /// Normalises a user-typed list of numbers for an SQL IN clause. Semicolons become commas, each
    /// token is trimmed, and tokens that do not parse as long are dropped. Example: "12; 15,abc,
    /// 20" becomes "12,15,20". Null or empty input is returned unchanged.
    /// </summary>
    private static string FiltraListaNumeros(string pNumeros)
    {
      if (string.IsNullOrEmpty(pNumeros))
      {
        return pNumeros;
      }

      long numero;
      var numeros = pNumeros.Replace(';', ',')
                            .Split(',')
                            .Select(x => x.Trim())
                            .Where(x => long.TryParse(x, out numero));
      return string.Join(",", numeros);
    }


    internal List<ItensComanda> GetItensComanda(Comanda pComanda)
    {
      return db.Select<ItensComanda>(TB_ITENS, null, "comanda_id = " + pComanda.id);
    }

    internal void DeletaItemComanda(ItensComanda item)
    {
      MODEL_Deleta<ItensComanda>(TB_ITENS, item);
    }

    internal void PagamentoTotalComanda(Comanda comanda)
    {
      GetComandaByNumero(comanda.num_comanda);
    }

    /// <summary>
    /// The order id must be set on each payment before the save, because the save that follows
    /// replaces the payment history rows matching that id.
    /// </summary>
    internal void SalvaPagamentoComanda(List<HistPagamentoComanda> pPagamento, Comanda pComanda)
    {
      for (int i = 0; i < pPagamento.Count; i++) { pPagamento[i].comanda_id = pComanda.id; }

      SalvaLancamentosCaixaDePagamentos(pPagamento, pComanda);
    }

    /// <summary>
    /// Deletes only after the user confirms; returns true when the row was deleted.
    /// </summary>
    internal bool DeletaPagamentoComanda(HistPagamentoComanda pHistPagamento)
    {
      if (Mensagem.ConfirmaDelete(""))
      {
        MODEL_Deleta<HistPagamentoComanda>(TB_PAGAMENTOS, pHistPagamento);
        Mensagem.DeleteSucesso();
        return true;
      }

      return false;
    }

    internal List<HistPagamentoComanda> GetPagamentosComanda(Comanda pComanda)
    {
      return db.Select<HistPagamentoComanda>(TB_PAGAMENTOS, null, string.Format("comanda_id = {0}", pComanda.id));
    }

    /// <summary>
    /// Returns null, not an empty sequence, when no client is given, so callers must check for
    /// null. Otherwise it returns that client's orders whose total differs from the amount paid.
    /// </summary>
    internal IEnumerable<Comanda> GetListComandasPendentes(Cliente pCliente)
    {
      if (pCliente == null)
      {
        return null;
      }

      var where = string.Format(" cliente_id = {0} AND valor_total <> valor_pago", pCliente.id);
      return db.Select<Comanda>(TABELA, null, where);
    }

    /// <summary>
    /// A null professional, service or client adds no filter. An end date of `DateTime.MinValue` is
    /// treated as open-ended by replacing it with `DateTime.MaxValue`. Dates are compared as
    /// 'yyyy-MM-dd' text on the item's movement date.
    /// </summary>
    internal List<AuxItensComanda> GetListItensComanda(Profissional pProfissional, Servico pServico, DateTime pInicio, DateTime pFim, Cliente pCliente = null)
    {
      var espera = new EsperaProcessoView(0, 0.1, 1);
      espera.Show();
      espera.Processando("Buscando Profissionais");
      if (pFim == DateTime.MinValue)
      {
        pFim = DateTime.MaxValue;
      }

      var query = new System.Text.StringBuilder();
      query.Append(string.Format("SELECT {0}", DataBaseAdapter.GetCamposSelectDaClass<ItensComanda>("titens_comanda")));
      query.Append(" FROM tcomandas, titens_comanda WHERE  tcomandas.id = titens_comanda.comanda_id ");

      if (pProfissional != null)
      {
        query.Append(" AND titens_comanda.profissional_id = " + pProfissional.id);
      }

      if (pServico != null)
      {
        query.Append(" AND titens_comanda.servico_id = " + pServico.id);
      }

      query.Append(string.Format(" AND titens_comanda.data_movimento BETWEEN '{0}' AND '{1}' ", pInicio.ToString("yyyy-MM-dd"), pFim.ToString("yyyy-MM-dd")));

      if (pCliente != null)
      {
        query.Append("AND cliente_id = " + pCliente.id);
      }

      var response = new List<AuxItensComanda>();
      var profissionalModel = new ProfissionalModel();
      // Professionals and services are each loaded once before the loop and searched in memory for
      // every item, while each order and client is queried per item.
      var profissionais = profissionalModel.GetAll(false) as List<Profissional>;

      var servicoModel = new ServicoModel();
      var servicos = servicoModel.GetAll() as List<Servico>;

      var clienteModel = new ClienteModel();
      espera.Processando("Buscando Itens");

      foreach (var item in db.SelectFromSql<ItensComanda>(query.ToString()))
      {
        var it = new AuxItensComanda();
        ObjetoHelper.SetBase<AuxItensComanda>(ref it, item, typeof(ItensComanda));
        it.comanda = GetComandaById(it.comanda_id);

        //-- Carrega o profissional
        if (it.profissional_id != 0)
        {
          // `First` throws if the item's professional id is missing from the loaded list; the same
          // holds for services below. A zero id skips the lookup and leaves the property unset.
          it.profissional = (from x in profissionais
                             select x)
                              .Where(x => x.id == it.profissional_id)
                              .First();
        }

        //-- Carrega o serviço
        if (it.servico_id != 0)
        {
          it.servico = (from x in servicos
                        select x)
                        .Where(x => x.id == it.servico_id)
                        .First();
        }

        // When a client filter was given, every row belongs to that client, so the given object is
        // reused instead of being fetched again.
        if (pCliente != null)
        {
          it.cliente = pCliente;
        }
        else
        {
          it.cliente = clienteModel.GetClienteById(it.comanda.cliente_id);
        }

        it.selecionado = true;
        response.Add(it);
      }

      espera.Close();

      return response;
    }

    public override bool MODEL_Deleta<T>(T pObjeto)
    {

      return base.MODEL_Deleta<T>(pObjeto);
    }

    internal Comanda GetComandaById(long pId)
    {
      return MODEL_Get<Comanda>("id = " + pId);
    }

    internal long GetProximoNumeroPacote()
    {
      return db.GetProximo("num_pacote", TABELA);
    }

    /// <summary>
    /// Sums the commission of all items of the order. The database result is turned into a string
    /// and parsed as a double.
    /// </summary>
    public double GetTotalComissaoItensComanda(long pComandaId)
    {


      return double.Parse(db.Sum(TB_ITENS, " valor_comissao ", " comanda_id=" + pComandaId).ToString());
    }

    /// <summary>
    /// Without an open cash register, the method shows a message, opens the register window modally
    /// and returns without saving anything, not even the payment history. Otherwise it saves the
    /// payments first, so that each one has its id before its cash entry links to it.
    /// </summary>
    public void SalvaLancamentosCaixaDePagamentos(List<HistPagamentoComanda> pagamentos, Comanda pComanda)
    {
      Caixa caixa = caixaModel.GetCaixaAberto();
      if (caixa == null)
      {
        Mensagem.Show("Não existe caixa aberto, você deve abrir o caixa antes de realizar esta operação", "Informação");

        var caixaView = new CaixaView();
        caixaView.ShowDialog();

        return;
      }

      long numLcto = lancamentoCaixaModel.GetProximoNumLcto();
      ContaModel contaModel = new ContaModel();
      var contaDefault = contaModel.ContaDefaultCaixa();

      pagamentos = MODEL_AtualizaListaSemConfirmacao_Return<HistPagamentoComanda>(TB_PAGAMENTOS, pagamentos, "comanda_id = " + pComanda.id);

      foreach (var pagamento in pagamentos)
      {
        // An existing entry that reports itself as blocked is skipped. Otherwise a missing entry
        // (id 0) is built new from the payment, order and register, and an existing one only takes
        // the payment's new amount.
        var lctoCaixa = lancamentoCaixaModel.GetLancamentoDePagamento(pagamento);
        if (!lctoCaixa.IsBloqueado())
        {
          if (lctoCaixa.id == 0)
          {
            lctoCaixa = lancamentoCaixaModel.GetNewLancamento(pagamento, pComanda, caixa);
          }
          else
          {
            lctoCaixa.vlr_lcto = pagamento.vlr_movimento;
          }
          // Links the entry to the saved payment row; this id comes from the save done before the
          // loop.
          lctoCaixa.hist_mov_comanda_id = pagamento.id;

          lancamentoCaixaModel.MODEL_SalvaSemConfirmacao<LancamentosFluxoCaixa>(lctoCaixa);
        }


        numLcto++;
      }
    }

    /// <summary>
    /// Loads the register's orders and keeps only those that `isFechada` reports as open, filtering
    /// in memory. Each open order is paired with its client through one lookup per order.
    /// </summary>
    internal List<Cliente_Comanda> GetListComandas(Caixa caixa)
    {
      ClienteModel clienteModel = new ClienteModel();

      var comandas = MODEL_GetList<Comanda>(null, "caixa_id = " + caixa.id);
      var listComandasCliente = new List<Cliente_Comanda>();
      //Apenas as que ainda não foram fechadas
      var comandasEmAberto = (from x in comandas
                              select x)
                              .Where(x => !x.isFechada())
                              .ToList();

      foreach (var comanda in comandasEmAberto)
      {
        var tempCli = new Cliente_Comanda(comanda);
        tempCli.cliente = clienteModel.GetClienteById(comanda.cliente_id);
        listComandasCliente.Add(tempCli);
      }

      return listComandasCliente;
    }

    /// <summary>
    /// The default `pRealizado` of -1 means no filter on `realizado`; any other value is compared
    /// directly. Each returned item then gets its order, professional and service through separate
    /// lookups per item.
    /// </summary>
    internal List<ItensComanda> GetListItensComanda(Cliente clienteSelecionado, long pRealizado = -1)
    {
      var profissionalModel = new ProfissionalModel();
      var servicoModel = new ServicoModel();

      var query = "SELECT itcom.* \r\n" +
                  "                             FROM tcomandas com\r\n" +
                  "                                , titens_comanda itcom\r\n" +
                  "                           WHERE com.id = itcom.comanda_id";

      query = query + " AND com.cliente_id = " + clienteSelecionado.id;
      if (pRealizado != -1)
      {
        query = query + " AND realizado = " + pRealizado;
      }

      var itensGeral = db.SelectFromSql<ItensComanda>(query);

      for (int i = 0; i < itensGeral.Count; i++)
      {
        itensGeral[i].obj_Comanda = GetComandaById(itensGeral[i].comanda_id);
        itensGeral[i].obj_Profissional = profissionalModel.GetProfissionalById(itensGeral[i].profissional_id);
        itensGeral[i].obj_Servico = servicoModel.GetServicoById(itensGeral[i].servico_id);
      }
      return itensGeral;
    }
  }
}
