/*
 * Holds a goods receipt: its document data, its supplier and the stock movements it brought in,
 * with the receipt's total value and a check of its required fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Main.OBJETOS
{
    public class Recebimento
    {
        public long id { get; set; }
        public long codigo { get; set; }
        public long numero_documento { get; set; }
        public DateTime data_entrada { get; set; }
        private Fornecedor _fornecedor { get; set; }
        public Fornecedor obj_Fornecedor
        {
            get
            {
                return _fornecedor;
            }
            // A non-null supplier also sets fornecedor_id. Setting null leaves the id unchanged.
            set
            {
                _fornecedor = value;
                if (_fornecedor != null)
                {
                    this.fornecedor_id = _fornecedor.id;
                }
            }
        }
        public long fornecedor_id { get; set; }
        public string observacao { get; set; }

        /// <summary>
        /// Adds each movement's signed total, so entry movements count as positive.
        /// obj_ListMovimentos must be set, because LINQ Sum throws on a null list.
        /// </summary>
        public double obj_ValorTotal
        {
            get
            {
                return obj_ListMovimentos.Sum(x => x.obj_ValorTotal);
            }
        }
        public List<MovimentoEstoque> obj_ListMovimentos { get; set; }

        /// <summary>
        /// Returns the message of the first missing field, or null; the movements are not checked.
        /// </summary>
        public string ValidaObjeto()
        {
            if (this.codigo == 0)
            {
                return "Código deve ser inserido.";
            }
            if (this.obj_Fornecedor == null)
            {
                return "Fornecedor deve ser inserido";
            }
            return null;
        }
    }
}
