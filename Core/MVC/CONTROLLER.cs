using System;
using System.ComponentModel;
using Core.EXCEPTIONS;
using Core.HELPERS;

namespace Core.MVC
{
    /// <summary>
    /// Base dos controllers. É a fonte dos bindings das telas (INotifyPropertyChanged) e guarda se
    /// houve alteração desde a última gravação. Não usa tipos do WPF, para carregar sem ele.
    /// </summary>
    public class CONTROLLER : INotifyPropertyChanged
    {
        private bool alterado;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Avisa as telas que a propriedade mudou ("" = todas) e marca o controller como alterado.
        /// </summary>
        public void CONTROLLER_PropriedadeAlterada(string pPropriedade = "")
        {
            CONTROLLER_PropriedadeAlterada(this, pPropriedade);
        }

        /// <summary>
        /// Como a outra forma, com o objeto de origem do aviso informado.
        /// </summary>
        public void CONTROLLER_PropriedadeAlterada(object pOrigem, string pPropriedade)
        {
            alterado = true;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(pOrigem ?? this, new PropertyChangedEventArgs(pPropriedade));
        }

        /// <summary>
        /// As alterações foram gravadas (ou descartadas): o controller volta a não alterado.
        /// </summary>
        public void CONTROLLER_SetAlteracaoCommitada()
        {
            alterado = false;
        }

        /// <summary>
        /// Verdadeiro se houve alteração desde a última CONTROLLER_SetAlteracaoCommitada.
        /// </summary>
        public bool CONTROLLER_isAlterado()
        {
            return alterado;
        }

        /// <summary>
        /// Mostra ao usuário o erro capturado pelo controller: cancelamento do usuário é
        /// silencioso, erros de regra viram aviso, erros do banco e inesperados viram erro. Um
        /// ErroGrave não é tratado aqui: segue (como InnerException) até o App, que encerra.
        /// </summary>
        public void CONTROLLER_TrataException(Exception pException)
        {
            if (pException is MensagemException)
                return;
            if (pException is ControllerException || pException is ModelException)
                Mensagem.Alert(pException.Message);
            else if (pException is DatabaseException)
                Mensagem.Erro("Erro no banco de dados.\n\n" + pException.Message);
            else if (pException is ErroGrave)
                throw new ControllerException(pException.Message, pException);
            else
                Mensagem.ErroInesperado(pException);
        }
    }
}
