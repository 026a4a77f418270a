/*
 * Reads and writes the "titens" item table through the base MODEL helpers. objeto is the item that
 * Salvar and Deletar act on, so SetItem must be called first. The other methods take their target
 * as a parameter or a filter string.
 */
using System.Collections.Generic;
using Main.OBJETOS;
using Core.MVC;

namespace Main.MODELS._Suprimentos
{
    public class ItemModel : MODEL
    {
        public string TABELA = "titens";
        /// <summary>
        /// A pipe-delimited list of required fields that is handed to MODEL_SalvaUnico when saving.
        /// </summary>
        public string camposObrigatorios = "|" + "codigo" + "|" + "descricao" + "|";

        public Item objeto = new Item();

        public ItemModel()
        {
            this.MODEL_SetTabela(TABELA);
        }

        //todos os itens, listagem simples
        public List<Item> BuscaAllItens()
        {
            return db.Select<Item>(TABELA, "");
        }

        //Lista de itens com todos os dados dos itens de acordo com o filtro
        public List<Item> BuscaItens(string pFiltro)
        {
            return this.MODEL_GetList<Item>(pFiltro);
        }

        public List<Item> BuscaGeralItens(string pFiltro)
        {

            return this.MODEL_GetList<Item>(pFiltro);
        }

        public void SetItem(Item pItem)
        {
            objeto = pItem;
        }

        public bool Salvar()
        {
            return MODEL_SalvaUnico(objeto, camposObrigatorios);
        }

        public Item GetItemById(long pItemId)
        {
            return this.MODEL_Get<Item>("id = " + pItemId);
        }

        public bool Deletar()
        {
            return this.db.Delete(TABELA, "id = " + objeto.id);
        }

        internal string GetProximoCodigo()
        {
            // The next codigo comes from the database and is returned as text.
            return db.GetProximo("codigo", TABELA).ToString();
        }


        public long SetPrecoCompra(Item pItem, double pNovoPreco)
        {
            // ToString uses the current culture, so a decimal comma is turned into a dot for the
            // SQL literal. For example, 12,5 is written as 12.5.
            return this.db.Update(TABELA, " preco_compra=" + pNovoPreco.ToString().Replace(",","."), " id=" + pItem.id);
        }
    }
}
