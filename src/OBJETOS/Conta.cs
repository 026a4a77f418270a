/*
 * Plain data classes: an account with id, code, description and details, whose ValidaObjeto
 * reports a missing description, and a record that holds an id with lcto_fluxo_caixa_orig and
 * lcto_fluxo_caixa_dest.
 */
namespace Main.OBJETOS
{
    public class Conta
    {
        #region Constructors

        public Conta() { }

        public Conta(long pid, long pcodigo, string pdescricao, string pDetalhes)
        {
            
            id = pid;
            codigo = pcodigo;
            descricao = pdescricao;
            detalhes = pDetalhes;
        }


        #endregion Constructors
        #region Properties

        public long id
        {
            get;
            set;
        }

        public long codigo
        {
            get;
            set;
        }
        public string descricao
        {
            get;
            set;
        }

        public string detalhes
        {
            get;
            set;
        }

        /// <summary>
        /// This returns an error text when descricao is null or empty, and null when the account is
        /// valid, so callers test the result for null.
        /// </summary>
        public string ValidaObjeto()
        {
            if (string.IsNullOrEmpty(descricao))
                return "Descrição deve ser inserida.";

            return null;
        }

        #endregion Properties
    }

    public class HistTranfereciaConta
    {
        public long id { get; set; }
        public long lcto_fluxo_caixa_orig { get; set; }
        public long lcto_fluxo_caixa_dest { get; set; }
    }
}
