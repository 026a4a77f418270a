/*
 * Wraps the WPF MessageBox in fixed message shapes: information, warning and error boxes, yes/no
 * questions that return bool, and confirmations and results for save, delete and update. The
 * wording of those confirmations and results is built from an optional name and a grammatical
 * gender. Cancel on the three-button question becomes a MensagemException, so the calling action
 * unwinds instead of checking a third result. Every call is modal and blocks until the user closes
 * the box.
 */
using System;
using System.Windows;
using Core.ENUM;

namespace Core.HELPERS
{
    /// <summary>
    /// Lançada quando o usuário cancela uma pergunta (Cancelar), para interromper a ação em curso.
    /// </summary>
    public class MensagemException : Exception
    {
        /// <summary>
        /// Carries a fixed text, so a handler can show ex.Message when the action stops.
        /// </summary>
        public MensagemException() : base("Ação cancelada pelo usuário.") { }
    }

    /// <summary>
    /// Caixas de mensagem padronizadas do sistema. Toda pergunta responde bool.
    /// </summary>
    public static class Mensagem
    {
        /// <summary>
        /// Default title. An explicit null title also falls back to it through the ?? checks,
        /// because a default parameter applies only when the argument is omitted.
        /// </summary>
        private const string TITULO = "Atenção";

        private static string Termina(eGenero pGenero)
        {
            // Any value other than Feminino, including the default Masculino, gives "o". For
            // example, "Registro" + " salv" + "o" produces "Registro salvo com sucesso.".
            return pGenero == eGenero.Feminino ? "a" : "o";
        }

        private static string Sujeito(string pNome, string pPadrao)
        {
            // A blank or whitespace-only name falls back to the default phrase, so
            // ConfirmaSalvar("") asks "Deseja salvar o registro?".
            return String.IsNullOrWhiteSpace(pNome) ? pPadrao : pNome;
        }

        public static void Show(string pMensagem, string pTitulo = TITULO)
        {
            MessageBox.Show(pMensagem, pTitulo ?? TITULO, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void Alert(string pMensagem, string pTitulo = TITULO)
        {
            MessageBox.Show(pMensagem, pTitulo ?? TITULO, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void Erro(string pMensagem, string pTitulo = "Erro")
        {
            MessageBox.Show(pMensagem, pTitulo ?? "Erro", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// This method only shows the box; ending the program is left to the caller.
        /// </summary>
        public static void ErroGrave(Exception pException, string pTitulo = "Erro grave")
        {
            Erro("Ocorreu um erro grave e o sistema será encerrado.\n\n" + pException.Message, pTitulo);
        }

        public static void ErroInesperado(Exception pException)
        {
            Erro("Ocorreu um erro inesperado.\n\n" + pException.Message, "Erro inesperado");
        }

        public static void Falha(string pMensagem, Exception pException = null, bool pMostraDetalhe = true)
        {
            // The exception text is appended after a blank line only when pMostraDetalhe is true
            // and an exception was passed; otherwise the message is shown alone.
            Erro(pMostraDetalhe && pException != null ? pMensagem + "\n\n" + pException.Message : pMensagem, "Falha");
        }

        public static bool PerguntaSimNao(string pPergunta, string pTitulo = "Pergunta")
        {
            // Any result other than Yes counts as false.
            return MessageBox.Show(pPergunta, pTitulo ?? "Pergunta", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Sim = true, Não = false; Cancelar lança MensagemException.
        /// </summary>
        public static bool PerguntaSimNaoCancela(string pPergunta, string pTitulo = "Pergunta")
        {
            var resposta = MessageBox.Show(pPergunta, pTitulo ?? "Pergunta", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            // Cancel is checked first, so it never reaches the bool result; callers that use this
            // question must expect the exception.
            if (resposta == MessageBoxResult.Cancel)
                throw new MensagemException();
            return resposta == MessageBoxResult.Yes;
        }

        public static bool ConfirmaSalvar(string pNome = "", string pTitulo = "Confirmação", eGenero pGenero = eGenero.Masculino)
        {
            return PerguntaSimNao("Deseja salvar " + Sujeito(pNome, "o registro") + "?", pTitulo);
        }

        public static bool ConfirmaDelete(string pNome = "", string pTitulo = "Confirmação", eGenero pGenero = eGenero.Masculino)
        {
            return PerguntaSimNao("Deseja excluir " + Sujeito(pNome, "o registro") + "?", pTitulo);
        }

        public static bool ConfirmaUpdate(string pNome = "", string pTitulo = "Confirmação", eGenero pGenero = eGenero.Masculino)
        {
            return PerguntaSimNao("Deseja atualizar " + Sujeito(pNome, "o registro") + "?", pTitulo);
        }

        public static void SalvarSucesso(string pNome = "", eGenero pGenero = eGenero.Masculino)
        {
            // For example, SalvarSucesso("Ficha", eGenero.Feminino) shows "Ficha salva com
            // sucesso.", and SalvarSucesso() shows "Registro salvo com sucesso.".
            Show(Sujeito(pNome, "Registro") + " salv" + Termina(pGenero) + " com sucesso.");
        }

        public static void SalvarFalha(Exception pException, string pNome = "")
        {
            // The exception detail is always shown here, because Falha is called with
            // pMostraDetalhe left at true.
            Falha("Não foi possível salvar " + Sujeito(pNome, "o registro") + ".", pException);
        }

        public static void DeleteSucesso(string pNome = "", eGenero pGenero = eGenero.Masculino)
        {
            Show(Sujeito(pNome, "Registro") + " excluíd" + Termina(pGenero) + " com sucesso.");
        }

        public static void DeleteFalho(string pNome, string pTitulo, Exception pException)
        {
            // Unlike SalvarFalha and UpdateFalha, this builds the text itself: it always appends
            // the exception message and uses the caller's title instead of "Falha".
            Erro("Não foi possível excluir " + Sujeito(pNome, "o registro") + ".\n\n" + pException.Message, pTitulo);
        }

        public static void UpdateSucesso(string pNome = "", eGenero pGenero = eGenero.Masculino)
        {
            Show(Sujeito(pNome, "Registro") + " atualizad" + Termina(pGenero) + " com sucesso.");
        }

        public static void UpdateFalha(Exception pException, string pNome = "")
        {
            Falha("Não foi possível atualizar " + Sujeito(pNome, "o registro") + ".", pException);
        }

        /// <summary>
        /// Recebe a mensagem de validação de um objeto (null ou vazia = válido). Inválido: mostra a
        /// mensagem e responde false.
        /// </summary>
        public static bool ValidacaoObjeto(string pMensagemValidacao)
        {
            // Uses IsNullOrEmpty rather than IsNullOrWhiteSpace, so a message made only of spaces
            // counts as invalid and is shown.
            if (String.IsNullOrEmpty(pMensagemValidacao))
                return true;
            Alert(pMensagemValidacao, "Validação");
            return false;
        }

        /// <summary>
        /// Como ValidacaoObjeto, para campos obrigatórios não preenchidos.
        /// </summary>
        public static bool ValidacaoObrigatorio(string pMensagemValidacao)
        {
            if (String.IsNullOrEmpty(pMensagemValidacao))
                return true;
            // Same rule as ValidacaoObjeto, with the field name prefixed by "Campo obrigatório: ".
            Alert("Campo obrigatório: " + pMensagemValidacao, "Validação");
            return false;
        }
    }
}
