/*
 * Pairs a stock item with its stock movements to give the item's balance, valued at purchase price
 * and at sale price. item and listMovimentosEstoque must be set before any computed property is
 * read.
 */
using System.Collections.Generic;
using System.Linq;

namespace Main.OBJETOS
{
    public class ItemEstoque
    {
        public Item item { get; set; }
        public List<MovimentoEstoque> listMovimentosEstoque { get; set; }

        public string itemCodigo
        {
            get
            {
                return this.item.codigo;
            }
        }

        public string itemDescricao
        {
            get
            {
                return this.item.descricao;
            }
        }

        /// <summary>
        /// Adds signed quantities, since MovimentoEstoque.quantidade is positive only for type "E":
        /// 10 in and 3 out give 7. An empty list gives 0.
        /// </summary>
        public double SaldoEstoque
        {
            get
            {
                if (this.listMovimentosEstoque.Count > 0)
                {
                    return this.listMovimentosEstoque.Sum(x => x.quantidade);
                }
                return 0;
            }
        }

        public float valorEstoqueCompra
        {
            get
            {
                return (float)(this.item.preco_compra * this.SaldoEstoque);
            }
        }

        public float valorEstoqueVenda
        {
            get
            {
                return (float)(this.item.preco_unitario * this.SaldoEstoque);
            }
        }
    }
}
