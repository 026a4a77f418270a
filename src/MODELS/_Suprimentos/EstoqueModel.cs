/*
 * Keeps stock as a ledger of movements in tmovimentos_estoque, with supplier receipts in
 * trecebimentos acting as headers for incoming movements. An item's balance is the sum of its
 * movement quantities, so receipts, consumption and comanda sales change stock only by adding or
 * updating movement rows. SalvaRecebimento writes a receipt and its movements and can update
 * purchase prices. The read methods load receipts with their movements, supplier and items, and
 * GetItensEstoqueDataTable aggregates balances and values per item for the report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Core.DATABASE;
using Core.MVC;
using Main.CONTROLLERS;
using Main.OBJETOS;
using Main.MODELS._Cadastros;
using Core.HELPERS;
using System.Data;
using System.Text;

namespace Main.MODELS._Suprimentos
{
    public class EstoqueModel:MODEL
    {
        private String TABELA = "tmovimentos_estoque";
        private String TB_RECEBIMENTO = "trecebimentos";

        /// <summary>
        /// fornecedorModel and itemModel attach suppliers and items to loaded receipts and read or
        /// set item purchase prices.
        /// </summary>
        FornecedorModel fornecedorModel = new FornecedorModel();
        ItemModel itemModel = new ItemModel();

        public EstoqueModel() {
            MODEL_SetTabela(TABELA);
        }

        /// <summary>
        /// Turns "A, B" into "'A','B'", doubling backslashes and single quotes inside each value.
        /// Used for the code and document number filters.
        /// </summary>
        private static String ListaValoresSql(String pValores)
        {
            var valores = pValores.Split(',')
                .Select(v => v.Trim().Trim('\''))
                .Select(v => "'" + v.Replace("\\", "\\\\").Replace("'", "''") + "'");
            return String.Join(",", valores.ToArray());
        }

        public Int64 SalvaRecebimento(Recebimento pRecebimento, List<MovimentoEstoque> pMovimentosEstoque)
        {
            // A single confirmation covers the receipt and all its movements. Declining returns 0
            // and writes nothing.
            if (Mensagem.ConfirmaSalvar())
            {
                Int64 ret = MODEL_SalvaSemConfirmacao(TB_RECEBIMENTO, pRecebimento);
                // When the save returns 0 but the receipt already has an id, that id is used, so
                // the movements of an existing receipt are still written.
                if (ret == 0 && pRecebimento.id != 0)
                {
                    ret = pRecebimento.id;
                }
                if (ret != 0)
                {
                    for (int i = 0; i < pMovimentosEstoque.Count; i++)
                    {
                        pMovimentosEstoque[i].recebimento_id = ret;
                        // Every movement gets the current time as its date, replacing any date it
                        // held.
                        pMovimentosEstoque[i].data_movimento = DateTime.Now;
                        Int64 retMov = MODEL_SalvaSemConfirmacao(TABELA, pMovimentosEstoque[i]);
                        if (retMov != 0)
                        {
                            pMovimentosEstoque[i].id = retMov;
                            // Only items flagged by isAtualizaPrecoCompra take the movement's unit
                            // value as their new purchase price. The item is read twice: once to
                            // check the flag and once to update it.
                            if (itemModel.GetItemById(pMovimentosEstoque[i].item_id).isAtualizaPrecoCompra())
                            {
                                itemModel.SetPrecoCompra(itemModel.GetItemById(pMovimentosEstoque[i].item_id),pMovimentosEstoque[i].valor_unitario);
                            }
                        }
                    }
                    // After the loop, the whole list goes to MODEL_AtualizaListaSemConfirmacao,
                    // scoped to this receipt's movements.
                    MODEL_AtualizaListaSemConfirmacao(TABELA, pMovimentosEstoque, "recebimento_id = " + ret);
                    Mensagem.SalvarSucesso();
                    return ret;
                }
                else
                {                    
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        internal Int64 GetProximoCodigoRecebimento()
        {
            return db.GetProximo("codigo",TB_RECEBIMENTO,null);
        }

        public Double GetSaldoItem(Item pItem)
        {
            if (pItem != null)
            {
                // Sums every movement of the item with no date limit, so quantities 10 and -3 give
                // 7. A null item gives 0.
                return db.Sum(TABELA, "quantidade", "item_id = " + pItem.id);
            }
            else {
                return 0;
            }
        }

        public Int64 SalvaMovimento(MovimentoEstoque pMovimentoEstoque)
        {
            // Returns the new id, or 0 when the user declines or the save fails. The success
            // message appears only for a non-zero id.
            if (Mensagem.ConfirmaSalvar())
            {           
                Int64 ret = MODEL_SalvaSemConfirmacao(TABELA, pMovimentoEstoque);
                if (ret != 0)
                    Mensagem.SalvarSucesso();
                return ret;
            }
            else
            {
                return 0;
            }
        }

        internal void SalvaMovimentoDeComanda(ItensComanda itensComanda)
        {
            MovimentoEstoque mov;
            String where = "item_comanda_id=" + itensComanda.id;
            mov = MODEL_Get<MovimentoEstoque>(where);
            // A result with id 0 counts as not found. Reading mov.id means MODEL_Get must return
            // an object even when no row matches.
            if (mov.id == 0)
            {
                // A missing movement is created as type "S" and linked to the comanda item. An
                // existing one is overwritten with the item's current values, so saving the same
                // comanda item again updates one row instead of adding another.
                mov = new MovimentoEstoque()
                {
                    item_comanda_id = itensComanda.id,
                    tipo = "S"
                };
            }
            mov.data_movimento = itensComanda.data_movimento;
            mov.item_id = itensComanda.item_id;
            mov.quantidade = itensComanda.quantidade;
            mov.valor_unitario = itensComanda.valor_unitario;
            MODEL_SalvaSemConfirmacao(mov);
        }

        internal List<MovimentoEstoque> GetListMovimentos(Item pItem)
        {
            // Every returned movement points at the same pItem instance.
            var list = MODEL_GetList<MovimentoEstoque>(null,("item_id = " + pItem.id));
            for (int i = 0; i < list.Count; i++) {
                list[i].obj_Item = pItem;
            }
            return list;
        }

        internal List<MovimentoEstoque> GetListMovimentos(Item pItem, DateTime pDataInicial, DateTime pDataFinal)
        {
            // Both date bounds are inclusive.
            var list = MODEL_GetList<MovimentoEstoque>(null, ("item_id = " + pItem.id + " AND data_movimento >= " + DataBaseAdapter.FormatDateToSql(pDataInicial) + " AND data_movimento <= " + DataBaseAdapter.FormatDateToSql(pDataFinal)));
            for (int i = 0; i < list.Count; i++)
            {
                list[i].obj_Item = pItem;
            }
            return list;
        }

        internal List<MovimentoEstoque> GetListMovimentos(Recebimento pRecebimento)
        {
            var list = MODEL_GetList<MovimentoEstoque>(null, ("recebimento_id = " + pRecebimento.id));
            for (int i = 0; i < list.Count; i++)
            {
                list[i].obj_Recebimento = pRecebimento;
            }
            return list;
        }
        internal List<Recebimento> GetListRecebimentos(String intervaloCodigosRecebimento,
                                                            String intervaloNumerosDocumentos,
                                                            Fornecedor fornecedor,
                                                            DateTime DataEntradaIni,
                                                            DateTime DataEntradaFim)
        {
            // Each filter appends " AND condition", and Substring(4) drops the leading " AND". A
            // single supplier filter for id 5 therefore leaves " fornecedor_id = 5". With no
            // filter, where stays null.
            StringBuilder sbWhere = new StringBuilder();

            String where = null;

            if (!String.IsNullOrEmpty(intervaloCodigosRecebimento))
            {
                sbWhere.Append(String.Format(" AND codigo in ({0})", ListaValoresSql(intervaloCodigosRecebimento)));
            }
            if (!String.IsNullOrEmpty(intervaloNumerosDocumentos))
            {
                sbWhere.Append(String.Format(" AND numero_documento IN ({0})", ListaValoresSql(intervaloNumerosDocumentos)));
            }
            if (fornecedor != null)
            {
                sbWhere.Append(String.Format(" AND fornecedor_id = {0}", fornecedor.id));
            }
            // The date range applies only when a start date is given. BETWEEN includes both ends
            // and compares on the date text alone.
            if (DataEntradaIni != DateTime.MinValue)
            {
                sbWhere.Append(String.Format(" AND data_entrada BETWEEN '{0}' AND '{1}'", DataEntradaIni.ToString("yyyy-MM-dd"), DataEntradaFim.ToString("yyyy-MM-dd")));
            }

            if (!string.IsNullOrEmpty(sbWhere.ToString()))
            {
                where = sbWhere.ToString().Substring(4);
            }

            var list = db.Select<Recebimento>(TB_RECEBIMENTO, null, where);
            for (int i = 0; i < list.Count; i++)
            {
                // One movement query runs per receipt found.
                list[i].obj_ListMovimentos = GetListMovimentos(list[i]);
            }
            return list;
        }

        internal Recebimento GetRecebimentoById(long pRecebimentoId)
        {
            // Loads the receipt, then its supplier, then its movements, then each movement's item,
            // with one item query per movement.
            Recebimento recebimento = db.SelectOneRow<Recebimento>(TB_RECEBIMENTO, "*", "id = " + pRecebimentoId);
            recebimento.obj_Fornecedor = fornecedorModel.GetFornecedorById(recebimento.fornecedor_id);
            recebimento.obj_ListMovimentos = GetListMovimentos(recebimento);
            for (int i = 0; i < recebimento.obj_ListMovimentos.Count; i++)
            {
                recebimento.obj_ListMovimentos[i].obj_Item = itemModel.GetItemById(recebimento.obj_ListMovimentos[i].item_id);
            }
            return recebimento;
        }

        internal bool DeletaRecebimento(Recebimento pRecebimento)
        {
            // Hands the receipt id, the receipt table, and the movement table with its
            // recebimento_id link to db.ForeignKeyDeleteCascade, and returns its result.
            return db.ForeignKeyDeleteCascade(pRecebimento.id, TB_RECEBIMENTO, "id", TABELA, "recebimento_id");
        }

        internal DataTable GetItensEstoqueDataTable(string pWhere)
        {
            // pWhere is appended after the join condition, so it must be empty or start with "
            // AND". Items with no movements are left out. Quantities are rounded to 4 places
            // before summing, and prices before multiplying: quantities 5 and -2 with preco_compra
            // 3.5 give saldo 3 and tot_valor_compra 10.5. ORDER BY it.codigo*1 sorts codes
            // numerically, so "2" comes before "10".
            return db.SelectDataTable(String.Format(@"
            SELECT it.codigo                                 codigo
                 , it.descricao                              descricao
                 , ROUND(SUM(mov.quantidade),3)              saldo_estoque
                 , it.unidade_medida                         unidade_medida
                 , it.preco_compra                           valor_compra
                 , it.preco_unitario                         valor_venda
                 , (SUM(round(mov.quantidade,4))* round(it.preco_compra,4))    tot_valor_compra
                 , (SUM(round(mov.quantidade,4))* round(it.preco_unitario,4))  tot_valor_venda
              FROM titens it
                 , tmovimentos_estoque mov
             WHERE mov.item_id = it.id {0}
             GROUP BY it.codigo
             ORDER BY it.codigo*1 ASC",pWhere));
        }

        internal Double GetSaldoItemEstqDataReferencia(Item pItem,DateTime pDate)
        {
            if (pItem != null)
            {
                // Works like GetSaldoItem, except that each quantity is rounded to 4 places and
                // only movements dated up to pDate count.
                return db.Sum(TABELA, "round(quantidade,4)", "item_id = " + pItem.id+" AND data_movimento <= "+DataBaseAdapter.FormatDateToSql(pDate));
            }
            else
            {
                return 0;
            }
        }
    }
}
