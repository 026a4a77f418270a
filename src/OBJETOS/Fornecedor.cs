/*
 * Holds a supplier's registration data and checks its required fields. ValidaObjeto reports the
 * first missing field by a label instead of throwing.
 */
using System;

namespace Main.OBJETOS
{
    /// <summary>
    /// Supplier record. nome always reads in upper case; a null assignment reads back as null.
    /// </summary>
    public class Fornecedor
    {
        public long id { set; get; }
        public long codigo { set; get; }
        public String nome 
        {
            get
            {
                return _nome?.ToUpper();
            }
            set
            {
                _nome = value;
            }
        }
        /// <summary>
        /// Starts as an empty string, so a new record's nome reads as empty and fails the Nome
        /// check in ValidaObjeto.
        /// </summary>
        private String _nome = "";
        public long estado_id { set; get; }
        public long cidade_id { set; get; }
        public String bairro { set; get; }
        public String endereco { set; get; }
        public String email { set; get; }
        public String telefone_pri { set; get; }
        public String telefone_sec { set; get; }
        public String tipo { set; get; }
        public String cpf_cnpj { set; get; }
        public String observacao { set; get; }
        public String url_foto { set; get; }

        /// <summary>
        /// Checks fields in a fixed order and returns the label of the first one missing, or null
        /// when all pass. For example, a record with a name but cidade_id 0 returns "Estado e
        /// Cidade" even if telefone_pri is also empty. Whitespace-only strings pass, since only
        /// null or empty is tested.
        /// </summary>
        public String ValidaObjeto()
        {
            if (String.IsNullOrEmpty(this.nome))
            {
                return "Nome";
            }
            if ((this.estado_id == 0) || (this.cidade_id == 0))
            {
                return "Estado e Cidade";
            }
            if (String.IsNullOrEmpty(this.telefone_pri))
            {
                return "Telefone";
            }
            if (String.IsNullOrEmpty(this.endereco))
            {
                return "Endereço";
            }
            if (String.IsNullOrEmpty(this.bairro))
            {
                return "Bairro";
            }
            return null;//todos os requeridos preenchidos
        }
    }
}
