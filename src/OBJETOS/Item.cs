/*
 * An item record. descricao and unidade_medida are stored as given but read back in upper case.
 * Three 0/1 integer flags are read through isAtivo, isConsumivel and isAtualizaPrecoCompra, and
 * each method returns true only for exactly 1.
 */
using System;

namespace Main.OBJETOS
{
    public class Item
    {
        public Int64 id { get; set; }
        public string codigo { get; set; }
        /// <summary>
        /// Reads return upper case, so ValidaObjeto checks the upper-cased text; a null assignment
        /// reads back as null.
        /// </summary>
        public string descricao { get { return this._descricao?.ToUpper(); } set { this._descricao = value; } }
        /// <summary>
        /// Reads "UND" until it is set; every read returns upper case.
        /// </summary>
        public string unidade_medida { get { return this._unidade_medida.ToUpper(); } set { this._unidade_medida = value; } }
        public float preco_unitario { get; set; }
        public DateTime data_cadastro { get; set; }
        public string url_imagem { get; set; }
        public Int64 sub_categoria_itens_id { get; set; }
        public Int64 ativo { get; set; }
        public string observacao { get; set; }
        public Int64 consumo { get; set; }
        public float preco_compra { get; set; }
        public Int64 atualiza_preco_compra { get; set; }

        public SubCategoriaItens obj_SubCategoriaItem { get; set; }


        /// <summary>
        /// Starts empty, so descricao reads "" until it is assigned.
        /// </summary>
        private string _descricao = "";
        private string _unidade_medida = "UND";

        /// <summary>
        /// Returns the label of the first missing required field, checking Código before Descrição,
        /// or null when both are filled.
        /// </summary>
        public String ValidaObjeto()
        {

            if (String.IsNullOrEmpty(this.codigo))
                return "Código";

            if (String.IsNullOrEmpty(this.descricao))
                return "Descrição";


            return null;

        }

        public bool isAtivo()
        {
            return ativo == 1;
        }

        public bool isConsumivel()
        {
            return consumo == 1;
        }

        public bool isAtualizaPrecoCompra()
        {
            return atualiza_preco_compra == 1;
        }
    }


}
