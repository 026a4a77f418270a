// Substitui o MaskedTextBox da AvalonControlsLibrary (biblioteca de controles WPF de terceiros,
// sem pacote disponível): uma TextBox que encaixa o que é digitado numa máscara.
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace AC.AvalonControlsLibrary.Controls
{
    /// <summary>
    /// TextBox com máscara. Na máscara, 0 e 9 pedem um dígito, L uma letra, A uma letra ou dígito;
    /// os demais caracteres são fixos e entram sozinhos ("(00) 0000-0000": digitando 1133334444
    /// aparece "(11) 3333-4444"). Sem máscara funciona como TextBox comum.
    /// </summary>
    public class MaskedTextBox : TextBox
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(
            "Mask", typeof(string), typeof(MaskedTextBox),
            new PropertyMetadata(null, (d, e) => ((MaskedTextBox)d).AplicaMascara()));

        private bool formatando;

        /// <summary>Máscara do campo, por exemplo "000.000.000-00".</summary>
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            if (!formatando)
                AplicaMascara();
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Refaz o texto pela máscara, mantendo o cursor depois do mesmo caractere digitado.
        /// </summary>
        private void AplicaMascara()
        {
            if (String.IsNullOrEmpty(Mask) || formatando)
                return;

            int digitadosAntesDoCursor = 0;
            for (int i = 0; i < Math.Min(CaretIndex, Text.Length); i++)
                if (Char.IsLetterOrDigit(Text[i]))
                    digitadosAntesDoCursor++;

            int cursor;
            string formatado = Formata(Text, Mask, digitadosAntesDoCursor, out cursor);
            if (formatado == Text)
                return;

            formatando = true;
            try
            {
                Text = formatado;
                CaretIndex = cursor;
            }
            finally
            {
                formatando = false;
            }
        }

        /// <summary>
        /// Encaixa as letras e dígitos de pTexto nas posições de pMascara; os fixos só entram
        /// enquanto ainda há o que encaixar. pCursor é a posição após o pDigitados-ésimo
        /// caractere encaixado.
        /// </summary>
        private static string Formata(string pTexto, string pMascara, int pDigitados, out int pCursor)
        {
            var saida = new StringBuilder();
            int lido = 0, encaixados = 0;
            pCursor = 0;
            foreach (char m in pMascara)
            {
                if (!IsPosicao(m))
                {
                    if (!AindaHa(pTexto, lido))
                        break;
                    saida.Append(m);
                    continue;
                }
                while (lido < pTexto.Length && !Aceita(m, pTexto[lido]))
                    lido++;
                if (lido >= pTexto.Length)
                    break;
                saida.Append(pTexto[lido++]);
                if (++encaixados <= pDigitados)
                    pCursor = saida.Length;
            }
            if (pDigitados == 0)
                pCursor = 0;
            return saida.ToString();
        }

        private static bool IsPosicao(char pMascara)
        {
            return pMascara == '0' || pMascara == '9' || pMascara == 'L' || pMascara == 'A';
        }

        private static bool Aceita(char pMascara, char pCaractere)
        {
            if (pMascara == 'L')
                return Char.IsLetter(pCaractere);
            if (pMascara == 'A')
                return Char.IsLetterOrDigit(pCaractere);
            return Char.IsDigit(pCaractere);
        }

        /// <summary>
        /// Resta em pTexto, a partir de pLido, alguma letra ou dígito a encaixar.
        /// </summary>
        private static bool AindaHa(string pTexto, int pLido)
        {
            for (int i = pLido; i < pTexto.Length; i++)
                if (Char.IsLetterOrDigit(pTexto[i]))
                    return true;
            return false;
        }
    }
}
