using System;

namespace Core.MVC
{
    /// <summary>
    /// Interrompe a operação em curso por uma regra do controller (por exemplo: o usuário
    /// recusou abrir o caixa exigido pela operação).
    /// </summary>
    public class ControllerException : Exception
    {
        public ControllerException(string pMensagem = "Operação interrompida.", Exception pInner = null)
            : base(pMensagem, pInner) { }
    }
}
