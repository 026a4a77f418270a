using System;

namespace Core.EXCEPTIONS
{
    /// <summary>
    /// Erro do qual o sistema não se recupera: o App mostra a mensagem e encerra a aplicação.
    /// </summary>
    public class ErroGrave : Exception
    {
        public ErroGrave(string pMensagem, Exception pInner = null) : base(pMensagem, pInner) { }
    }
}
