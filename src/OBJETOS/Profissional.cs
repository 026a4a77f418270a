/*
 * Data object for a professional record with contact, document and commission fields, plus an
 * exception type for errors about professionals.
 */
using System;


namespace Main.OBJETOS
{
    public class Profissional
    {
        #region PROPRIEDADAS
        public long id { get; set; }
        public long cidade_id { get; set; }
        public long estado_id { get; set; }
        public long codigo { get; set; }
        public string nome
        {
            // Returns the name in upper case; _nome starts as an empty string, so an unset name
            // reads as empty, but assigning null makes this getter throw.
            get { return this._nome.ToUpper(); }
            set { this._nome = value; }
        }
        public string bairro { get; set; }
        public string endereco { get; set; }
        public string email { get; set; }
        public string telefone_pri { get; set; }
        public string telefone_sec { get; set; }

        public string tipo { get; set; }

        public string cpf_cnpj { get; set; }
        public string sexo { get; set; }

        public string observacao { get; set; }
        public string url_foto { get; set; }

        public long ativo { get; set; } = 1;
        public double taxa_comissao { get; set; }

        internal bool isAtivo()
        {
            // ativo defaults to 1, and only exactly 1 counts as active; 0 or any other number
            // means inactive.
            return this.ativo == 1;
        }
        #endregion  

        private string _nome = "";
    }

    #region EXCEPTION
    public class ProfissionalException : Exception
    {
        public ProfissionalException() : base() { }
        public ProfissionalException(string pMsg) : base(pMsg) { }
        public ProfissionalException(string pMsg, Exception ex) : base(pMsg, ex) { }
    }
    #endregion
 
}
