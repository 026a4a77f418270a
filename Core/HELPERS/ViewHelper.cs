using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Core.HELPERS
{
    /// <summary>
    /// Lê e escreve o valor dos controles de uma tela sem que ela precise saber o tipo de cada
    /// um (TextBox, PasswordBox, ComboBox, DatePicker, CheckBox, Label, Image), e mostra,
    /// esconde, bloqueia e desbloqueia controles.
    /// </summary>
    public class ViewHelper
    {
        #region Leitura

        /// <summary>
        /// Texto do controle: TextBox (sem espaços nas pontas), senha, item do ComboBox (Tag do
        /// ComboBoxItem ou SelectedValue), data, conteúdo do Label, caminho do arquivo da Image.
        /// Vazio: devolve pPadrao.
        /// </summary>
        public string GetStringValue(FrameworkElement pControle, string pPadrao = "")
        {
            string valor = null;
            if (pControle is TextBox)
                valor = ((TextBox)pControle).Text.Trim();
            else if (pControle is PasswordBox)
                valor = ((PasswordBox)pControle).Password;
            else if (pControle is ComboBox)
                valor = ValorCombo((ComboBox)pControle);
            else if (pControle is DatePicker)
                valor = ((DatePicker)pControle).SelectedDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            else if (pControle is Image)
                valor = CaminhoImagem(((Image)pControle).Source);
            else if (pControle is TextBlock)
                valor = ((TextBlock)pControle).Text;
            else if (pControle is ContentControl)
                valor = Convert.ToString(((ContentControl)pControle).Content, CultureInfo.CurrentCulture);

            return String.IsNullOrEmpty(valor) ? pPadrao : valor;
        }

        /// <summary>
        /// Valor do controle como número inteiro; vazio ou não numérico dá pPadrao, e se este
        /// também não for número, 0.
        /// </summary>
        public long GetLongValue(FrameworkElement pControle, string pPadrao = "0")
        {
            long valor;
            if (Int64.TryParse(GetStringValue(pControle, pPadrao), NumberStyles.Integer, CultureInfo.CurrentCulture, out valor))
                return valor;
            return Int64.TryParse(pPadrao, out valor) ? valor : 0;
        }

        /// <summary>
        /// Marcado (true) ou não do CheckBox / ToggleButton.
        /// </summary>
        public bool GetBoolValue(ToggleButton pControle)
        {
            return pControle.IsChecked == true;
        }

        /// <summary>
        /// Data escolhida no DatePicker; sem data, DateTime.MinValue.
        /// </summary>
        public DateTime GetDateValue(DatePicker pControle)
        {
            return pControle.SelectedDate ?? DateTime.MinValue;
        }

        #endregion

        #region Escrita

        /// <summary>
        /// Mostra pValor no controle. Em ComboBox, pPorTag escolhe o ComboBoxItem cuja Tag (ou
        /// conteúdo) é pValor; sem ele, pValor é o SelectedValue. Null limpa o controle.
        /// </summary>
        public void SetValue(FrameworkElement pControle, object pValor, bool pPorTag = false)
        {
            string texto = Convert.ToString(pValor, CultureInfo.CurrentCulture);
            if (pControle is TextBox)
                ((TextBox)pControle).Text = texto;
            else if (pControle is PasswordBox)
                ((PasswordBox)pControle).Password = texto;
            else if (pControle is ComboBox)
                SelecionaCombo((ComboBox)pControle, pValor, pPorTag);
            else if (pControle is DatePicker)
                ((DatePicker)pControle).SelectedDate = pValor as DateTime?;
            else if (pControle is TextBlock)
                ((TextBlock)pControle).Text = texto;
            else if (pControle is ContentControl)
                ((ContentControl)pControle).Content = pValor;
        }

        /// <summary>
        /// Mostra na Image o arquivo pCaminho; se não houver arquivo, mostra pPadrao.
        /// </summary>
        public void SetImagem(Image pImagem, string pCaminho, ImageSource pPadrao = null)
        {
            pImagem.Source = FileHelper.GetImagem(pCaminho) ?? pPadrao;
        }

        #endregion

        #region Visibilidade e bloqueio

        public void Show(UIElement pControle)
        {
            pControle.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Esconde o controle sem reservar o espaço dele.
        /// </summary>
        public void Hide(UIElement pControle)
        {
            pControle.Visibility = Visibility.Collapsed;
        }

        public void Enable(UIElement pControle)
        {
            pControle.IsEnabled = true;
        }

        public void Bloqueia(UIElement pControle)
        {
            pControle.IsEnabled = false;
        }

        /// <summary>
        /// Bloqueia cada controle da lista (itens que não são controles são ignorados).
        /// </summary>
        public void Bloqueia(IEnumerable<object> pControles)
        {
            foreach (UIElement controle in pControles.OfType<UIElement>())
                controle.IsEnabled = false;
        }

        /// <summary>
        /// Desbloqueia cada controle da lista.
        /// </summary>
        public void Desbloqueia(IEnumerable<object> pControles)
        {
            foreach (UIElement controle in pControles.OfType<UIElement>())
                controle.IsEnabled = true;
        }

        /// <summary>
        /// Habilita (pHabilita true) ou bloqueia (false) todos os controles de entrada e botões
        /// dentro de pRaiz, menos os da barra de menu e os dos tipos em pExcecoes (que ficam como
        /// estão).
        /// </summary>
        public void BloqueiaTudo(DependencyObject pRaiz, bool pHabilita = false, IEnumerable<Type> pExcecoes = null)
        {
            List<Type> excecoes = pExcecoes == null ? new List<Type>() : pExcecoes.ToList();
            foreach (object filho in LogicalTreeHelper.GetChildren(pRaiz))
            {
                var elemento = filho as DependencyObject;
                if (elemento == null || elemento is Menu || excecoes.Any(t => t.IsInstanceOfType(elemento)))
                    continue;
                if (IsControleDeEntrada(elemento))
                    ((UIElement)elemento).IsEnabled = pHabilita;
                else
                    BloqueiaTudo(elemento, pHabilita, excecoes);
            }
        }

        #endregion

        /// <summary>
        /// Controles que recebem dados ou ações do usuário (não descemos dentro deles).
        /// </summary>
        internal static bool IsControleDeEntrada(DependencyObject pElemento)
        {
            return pElemento is TextBoxBase || pElemento is PasswordBox || pElemento is ComboBox
                || pElemento is DatePicker || pElemento is ButtonBase || pElemento is DataGrid
                || pElemento is ListBox || pElemento is System.Windows.Controls.Calendar || pElemento is RangeBase;
        }

        private static string ValorCombo(ComboBox pCombo)
        {
            var item = pCombo.SelectedItem as ComboBoxItem;
            if (item != null)
                return Convert.ToString(item.Tag ?? item.Content, CultureInfo.CurrentCulture);
            if (pCombo.SelectedItem != null)
                return Convert.ToString(pCombo.SelectedValue, CultureInfo.CurrentCulture);
            return pCombo.IsEditable ? pCombo.Text : null;
        }

        private static void SelecionaCombo(ComboBox pCombo, object pValor, bool pPorTag)
        {
            if (pValor == null)
                pCombo.SelectedIndex = -1;
            else if (pPorTag)
            {
                string texto = Convert.ToString(pValor, CultureInfo.CurrentCulture);
                pCombo.SelectedItem = pCombo.Items.OfType<ComboBoxItem>()
                    .FirstOrDefault(i => texto.Equals(Convert.ToString(i.Tag ?? i.Content, CultureInfo.CurrentCulture)));
            }
            else
                pCombo.SelectedValue = pValor;
        }

        /// <summary>
        /// Caminho local do arquivo de onde a imagem foi carregada (null se não veio de arquivo).
        /// </summary>
        private static string CaminhoImagem(ImageSource pImagem)
        {
            var bitmap = pImagem as BitmapImage;
            Uri uri = bitmap == null ? null : (bitmap.UriSource ?? bitmap.BaseUri);
            if (uri == null)
                return null;
            return uri.IsAbsoluteUri && uri.IsFile ? uri.LocalPath : uri.OriginalString;
        }
    }
}
