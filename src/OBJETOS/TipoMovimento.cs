/*
 * Data class for a movement type: code and description, an ind_cred_deb string, and
 * ind_ativo_inativo and movimento_transferencia as long values. It comes with
 * TipoMvtoCaixaException, which carries a message and optionally an inner exception.
 */
using System;
using Core.MVC;

namespace Main.OBJETOS
{
    public class TipoMovimento
    {
        #region Constructors

        public TipoMovimento() { }
        
        /// <summary>
        /// Each argument is copied into the property of the same name in the order given; nothing
        /// is checked.
        /// </summary>
        public TipoMovimento(long pid, long pcodigo, string pdescricao, string pind_cred_deb, long pind_ativo_inativo, long pmovimento_transferencia)
        {
            
            id = pid;
            codigo = pcodigo;
            descricao = pdescricao;
            ind_cred_deb = pind_cred_deb;
            ind_ativo_inativo = pind_ativo_inativo;
            movimento_transferencia = pmovimento_transferencia;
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

        public string ind_cred_deb
        {
            get;
            set;
        }
        public long ind_ativo_inativo
        {
            get;
            set;
        }

        public long movimento_transferencia
        {
            get;
            set;
        }
        #endregion Properties

    }

    public class TipoMvtoCaixaException : Exception
    {
        #region Constructors
        public TipoMvtoCaixaException() { }

        public TipoMvtoCaixaException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Keeps the causing exception as the inner exception, so its details survive being
        /// rethrown under this type.
        /// </summary>
        public TipoMvtoCaixaException(string msg, Exception ex)
            : base(msg, ex)
        {
        }
        #endregion Constructors
    }
}
