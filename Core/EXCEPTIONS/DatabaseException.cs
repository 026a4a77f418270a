using System;

namespace Core.EXCEPTIONS
{
    /// <summary>
    /// Erro vindo do banco de dados. isErroGrave indica que não foi possível falar com o servidor
    /// (conexão, acesso negado, banco inexistente): a aplicação mostra o erro; os demais são
    /// tratados em silêncio pelo App.
    /// </summary>
    public class DatabaseException : Exception
    {
        public bool isErroGrave { get; private set; }

        public DatabaseException(string pMensagem, Exception pInner = null, bool pIsErroGrave = false)
            : base(pMensagem, pInner)
        {
            isErroGrave = pIsErroGrave;
        }
    }
}
