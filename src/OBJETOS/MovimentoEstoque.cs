/*
 * Holds one stock movement and turns its type into a signed quantity: entries (type "E") add and
 * every other type subtracts. Assigning the linked receipt, item or comanda item also copies that
 * object's id into the matching id field. ValidaObjeto reports the first required value that is
 * missing.
 */
using System;

namespace Main.OBJETOS
{
    public class MovimentoEstoque
    {
        public long id { get; set; }
        public string tipo { get; set; }
        private double _quantidade { get; set; }
        /// <summary>
        /// The stored sign is ignored. Type "E" gives the absolute value, and any other type, null
        /// included, gives its negative. Example: type "S" with 5 or -5 stored reads back as -5.
        /// </summary>
        public double quantidade
        {
            get
            {
                if (tipo == "E")
                {
                    return Math.Abs(_quantidade);
                }
                else
                {
                    return -(Math.Abs(_quantidade));
                }
            }
            set
            {
                _quantidade = value;
            }
        }
        public double valor_unitario { get; set; }
        public DateTime data_movimento { get; set; }
        public string observacao { get; set; }
        public long recebimento_id { get; set; }
        public long item_id { get; set; }
        public long item_comanda_id { get; set; }
        /// <summary>
        /// Checks run in order. An entry needs a receipt id and a sale needs a comanda item id to
        /// get their own labels; anything else, such as an "E" with no receipt, reads as a stock
        /// adjustment.
        /// </summary>
        public string obj_Descricao 
        {
            get
            {
                if (tipo == "E" && recebimento_id != 0)
                {
                    return "Entrada por Recebimento de Item";
                }
                else if (tipo == "S" && item_comanda_id != 0)
                {
                    return "Saida por Venda de Item";
                }
                else if (tipo == "C")
                {
                    return "Consumo de Material";
                }
                else
                {
                    return "Ajuste de Estoque";
                }
            }
        }
        private Recebimento _recebimento;
        public Recebimento obj_Recebimento
        {
            get
            {
                return _recebimento;
            }
            // Setting null clears the object but leaves recebimento_id as it was. The item and
            // comanda-item setters behave the same way.
            set
            {
                _recebimento = value;
                if (_recebimento != null)
                {
                    this.recebimento_id = _recebimento.id;
                }
            }
        }
        private Item _item;
        public Item obj_Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
                if (_item != null)
                {
                    item_id = _item.id;
                }
            }
        }
        private ItensComanda _itemComanda;
        public ItensComanda obj_ItemComanda
        {
            get
            {
                return _itemComanda;
            }
            set
            {
                _itemComanda = value;
                if (_itemComanda != null)
                {
                    item_comanda_id = _itemComanda.id;
                }
            }
        }
        /// <summary>
        /// Uses the signed quantity, so outgoing movements give a negative total.
        /// </summary>
        public float obj_ValorTotal 
        { 
            get 
            {
                return (float)(valor_unitario * quantidade);
            }
        }

        /// <summary>
        /// Returns the message of the first rule that fails, or null when all pass. The item object
        /// must be set; item_id alone is not enough.
        /// </summary>
        public string ValidaObjeto()
        {
            if (this.obj_Item == null)
            {
                return "Item deve ser selecionado.";
            }
            if (this.quantidade == 0)
            {
                return "Quantidade deve ser inserida.";
            }
            if (this.valor_unitario == 0)
            {
                return "Valor Unitário deve ser inserido.";
            }
            if (this.tipo == null)
            {
                return "Tipo de movimento deve ser inserido.";
            }
            return null;
        }
    }
}
