using System;

namespace Core.MVC
{
    /// <summary>
    /// Erro de uso do MODEL: tabela não definida, tabela sem colunas, arquivo de estrutura ausente.
    /// </summary>
    public class ModelException : Exception
    {
        public ModelException(string pMensagem, Exception pInner = null) : base(pMensagem, pInner) { }
    }
}
