using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Core.HELPERS;

namespace Core.UTIL
{
    /// <summary>
    /// Validações das telas. Campo obrigatório: SetObrigatorio marca o controle (na Tag) e
    /// AllByTag confere todos os marcados da tela antes de gravar.
    /// </summary>
    public static class Valida
    {
        /// <summary>
        /// Marca guardada na Tag de um controle obrigatório, com o nome do campo para a mensagem.
        /// </summary>
        private sealed class CampoObrigatorio
        {
            public readonly string nome;
            public CampoObrigatorio(string pNome) { nome = pNome; }
            public override string ToString() { return nome; }
        }

        /// <summary>
        /// Marca o controle como de preenchimento obrigatório; pNome aparece na mensagem.
        /// </summary>
        public static void SetObrigatorio(FrameworkElement pControle, string pNome)
        {
            pControle.Tag = new CampoObrigatorio(pNome);
        }

        /// <summary>
        /// Verdadeiro se o controle foi marcado por SetObrigatorio.
        /// </summary>
        public static bool IsObrigatorio(FrameworkElement pControle)
        {
            return pControle.Tag is CampoObrigatorio;
        }

        /// <summary>
        /// Confere os controles obrigatórios visíveis dentro de pTela: no primeiro vazio mostra a
        /// mensagem, põe o foco nele e devolve false.
        /// </summary>
        public static bool AllByTag(DependencyObject pTela)
        {
            var controle = pTela as FrameworkElement;
            if (controle != null && IsObrigatorio(controle) && controle.Visibility == Visibility.Visible && !IsPreenchido(controle))
            {
                Mensagem.ValidacaoObrigatorio(controle.Tag.ToString());
                controle.Focus();
                return false;
            }
            foreach (object filho in LogicalTreeHelper.GetChildren(pTela))
            {
                var elemento = filho as DependencyObject;
                if (elemento != null && !AllByTag(elemento))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Verdadeiro se há objeto selecionado; senão avisa "Selecione ... pNome".
        /// </summary>
        public static bool IsObjetoSelecionado(object pObjeto, string pNome)
        {
            if (pObjeto != null)
                return true;
            Mensagem.Alert("Selecione um registro de " + pNome + ".");
            return false;
        }

        /// <summary>
        /// Verdadeiro se o objeto existe e já foi gravado (propriedade id diferente de 0); senão
        /// avisa que pNome precisa ser informado / gravado.
        /// </summary>
        public static bool isObjetoInserido(object pObjeto, string pNome)
        {
            if (pObjeto == null)
            {
                Mensagem.Alert("Informe " + pNome + ".");
                return false;
            }
            PropertyInfo id = pObjeto.GetType().GetProperty("id");
            if (id != null && Convert.ToInt64(id.GetValue(pObjeto) ?? 0L) == 0)
            {
                Mensagem.Alert(pNome + " ainda não foi gravado(a).");
                return false;
            }
            return true;
        }

        private static bool IsPreenchido(FrameworkElement pControle)
        {
            if (pControle is TextBox)
                return !String.IsNullOrWhiteSpace(((TextBox)pControle).Text);
            if (pControle is PasswordBox)
                return ((PasswordBox)pControle).Password.Length > 0;
            if (pControle is ComboBox)
                return ((ComboBox)pControle).SelectedItem != null || !String.IsNullOrWhiteSpace(((ComboBox)pControle).Text);
            if (pControle is DatePicker)
                return ((DatePicker)pControle).SelectedDate != null;
            return true;
        }
    }
}
