/*
 * Holds plain data for item categories and subcategories. A subcategory points to its parent
 * through categoria_itens_id.
 */
using System;

namespace Main.OBJETOS
{
    public class CategoriaItens
    {
        public Int64 id { get; set; }
        public Int64 codigo { get; set; }
        public String descricao { get; set; }

        /// <summary>
        /// Returns the label of the first missing field, checking the description before the code,
        /// or null when both are filled.
        /// </summary>
        public String ValidaObjeto()
        {
            if (String.IsNullOrEmpty(descricao))
            {
                return "Descrição";
            }

            if (codigo == 0)
            {
                return "Código";
            }

            return null;
        }
    }

    public class SubCategoriaItens
    {
        public Int64 id { get; set; }
        public Int64 codigo { get; set; }
        public String descricao { get; set; }
        public Int64 categoria_itens_id { get; set; }
    }

}
