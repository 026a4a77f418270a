using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Core.HELPERS;
using Core.OBJETOS;

namespace Core.MVC
{
    /// <summary>
    /// Janela base das telas. Monta a barra de ações (VIEW_SetMenuBar), liga as teclas de atalho
    /// às mesmas ações (VIEW_AtalhosTeclado, ligado ao KeyDown no XAML) e traz o comportamento
    /// padrão de cada ação, que as telas sobrescrevem.
    /// </summary>
    public class VIEW : Window
    {
        /// <summary>
        /// Letras de VIEW_SetMenuBar: texto do item, atalho mostrado e ação.
        /// </summary>
        private static readonly string[][] ITENS_MENU =
        {
            new[] { "S",  "_Salvar",     "F5 / Ctrl+S" },
            new[] { "N",  "_Novo",       "F2" },
            new[] { "A",  "_Apagar",     "Del" },
            new[] { "P",  "_Pesquisar",  "F3" },
            new[] { "O",  "_OK",         "Ctrl+Enter" },
            new[] { "SL", "Se_lecionar", "Ctrl+Enter" },
            new[] { "C",  "_Cancelar",   "Esc" },
            new[] { "SR", "Sai_r",       "Esc" },
        };

        /// <summary>Letras da barra atual; os atalhos só valem para elas.</summary>
        private HashSet<string> letrasMenu = new HashSet<string>();
        private bool temProcesso;

        /// <summary>Leitura e escrita dos controles da tela.</summary>
        public ViewHelper viewHelper = new ViewHelper();

        /// <summary>Situação do registro mostrado.</summary>
        public StatusAcao STATUS { get; set; }

        /// <summary>
        /// Imagem "sem foto" da tela (a do XAML, guardada pela tela no início); comparada por
        /// referência para saber se o usuário escolheu outra.
        /// </summary>
        public ImageSource VIEW_imagemDefault { get; set; }

        public VIEW()
        {
            STATUS = StatusAcao.Novo;
            Loaded += VIEW_Loaded;
            Closing += VIEW_Closing;
        }

        #region Barra de ações

        /// <summary>
        /// Monta na barra pMenu os itens das letras de pLetras, separadas por vírgula, na ordem
        /// dada: S salvar, N novo, A apagar, P pesquisar, O ok, SL selecionar, C cancelar,
        /// SR sair. pTextoProcesso, se dado, acrescenta à frente um item com esse texto que
        /// executa VIEW_GenericoExecuteProcesso (F9); pTextoSair troca o texto de C / SR.
        /// Chamar de novo substitui a barra.
        /// </summary>
        public void VIEW_SetMenuBar(Menu pMenu, string pLetras, string pTextoProcesso = null, string pTextoSair = null)
        {
            pMenu.Items.Clear();
            List<string> letras = (pLetras ?? "").Split(',').Select(l => l.Trim().ToUpperInvariant()).Where(l => l.Length > 0).Distinct().ToList();
            letrasMenu = new HashSet<string>(letras);
            temProcesso = !String.IsNullOrEmpty(pTextoProcesso);

            if (temProcesso)
                pMenu.Items.Add(NovoItem(pTextoProcesso, "F9", VIEW_GenericoExecuteProcesso));

            foreach (string letra in letras)
            {
                string[] item = ITENS_MENU.FirstOrDefault(i => i[0] == letra);
                if (item == null)
                    throw new ArgumentException("Letra de menu desconhecida: " + letra, "pLetras");
                bool sair = letra == "C" || letra == "SR";
                string texto = sair && !String.IsNullOrEmpty(pTextoSair) ? pTextoSair : item[1];
                pMenu.Items.Add(NovoItem(texto, item[2], Acao(letra)));
            }
        }

        private static MenuItem NovoItem(string pTexto, string pAtalho, RoutedEventHandler pAcao)
        {
            var item = new MenuItem { Header = pTexto, InputGestureText = pAtalho };
            item.Click += pAcao;
            return item;
        }

        private RoutedEventHandler Acao(string pLetra)
        {
            switch (pLetra)
            {
                case "S": return (s, e) => VIEW_SalvarDados(s, e);
                case "N": return (s, e) => VIEW_NovoDado(s, e);
                case "A": return (s, e) => VIEW_ApagarDados(s, e);
                case "P": return (s, e) => VIEW_PesquisarDados(s, e);
                case "C": return (s, e) => VIEW_Cancelar(s, e);
                case "SR": return (s, e) => VIEW_Sair(s, e);
                default: return (s, e) => VIEW_OkSelecionar(s, e);
            }
        }

        /// <summary>
        /// Teclas de atalho das ações presentes na barra: F2 novo, F3 pesquisar, F5 ou Ctrl+S
        /// salvar, Delete apagar (fora de campos e grades), Ctrl+Enter ok/selecionar, F9 o
        /// processo, Esc cancelar ou sair.
        /// </summary>
        public virtual void VIEW_AtalhosTeclado(object sender, KeyEventArgs e = null)
        {
            if (e == null || e.Handled)
                return;
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            e.Handled = true;

            if (e.Key == Key.F2 && letrasMenu.Contains("N"))
                VIEW_NovoDado(sender, e);
            else if (e.Key == Key.F3 && letrasMenu.Contains("P"))
                VIEW_PesquisarDados(sender, e);
            else if ((e.Key == Key.F5 || (ctrl && e.Key == Key.S)) && letrasMenu.Contains("S"))
                VIEW_SalvarDados(sender, e);
            else if (e.Key == Key.Delete && letrasMenu.Contains("A") && !IsDentroDeEdicao(e.OriginalSource as DependencyObject))
                VIEW_ApagarDados(sender, e);
            else if (ctrl && e.Key == Key.Enter && (letrasMenu.Contains("O") || letrasMenu.Contains("SL")))
                VIEW_OkSelecionar(sender, e);
            else if (e.Key == Key.F9 && temProcesso)
                VIEW_GenericoExecuteProcesso(sender, e);
            else if (e.Key == Key.Escape && letrasMenu.Contains("C"))
                VIEW_Cancelar(sender, e);
            else if (e.Key == Key.Escape && letrasMenu.Contains("SR"))
                VIEW_Sair(sender, e);
            else
                e.Handled = false;
        }

        /// <summary>
        /// A tecla veio de um campo de texto, lista ou grade (onde Delete tem outro sentido).
        /// </summary>
        private static bool IsDentroDeEdicao(DependencyObject pOrigem)
        {
            for (DependencyObject d = pOrigem; d != null; d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d))
            {
                if (d is TextBoxBase || d is PasswordBox || d is ComboBox || d is DataGrid || d is ListBox || d is DatePicker)
                    return true;
            }
            return false;
        }

        #endregion

        #region Ações (sobrescritas pelas telas)

        /// <summary>Padrão: o registro gravado passa a estar em edição.</summary>
        public virtual void VIEW_SalvarDados(object sender = null, RoutedEventArgs e = null)
        {
            STATUS = StatusAcao.Editando;
        }

        /// <summary>Padrão: limpa os campos para um registro novo.</summary>
        public virtual void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
        {
            VIEW_LimparDados(sender, e);
            STATUS = StatusAcao.Novo;
        }

        /// <summary>Padrão: limpa os campos do registro apagado.</summary>
        public virtual void VIEW_ApagarDados(object sender = null, RoutedEventArgs e = null)
        {
            VIEW_LimparDados(sender, e);
            STATUS = StatusAcao.Novo;
        }

        /// <summary>Padrão: marca a tela como pesquisando.</summary>
        public virtual void VIEW_PesquisarDados(object sender = null, RoutedEventArgs e = null)
        {
            STATUS = StatusAcao.PESQUISANDO;
        }

        /// <summary>Padrão: fecha a tela sem gravar.</summary>
        public virtual void VIEW_Cancelar(object sender = null, RoutedEventArgs e = null)
        {
            Close();
        }

        /// <summary>Padrão: confirma e fecha a tela.</summary>
        public virtual void VIEW_OkSelecionar(object sender = null, RoutedEventArgs e = null)
        {
            Close();
        }

        /// <summary>Padrão: avisa que a tela não tem processo; as telas com processo sobrescrevem.</summary>
        public virtual void VIEW_GenericoExecuteProcesso(object sender = null, RoutedEventArgs e = null)
        {
            Mensagem.Alert("Esta tela não tem processo para executar.");
        }

        /// <summary>Padrão: fecha a tela.</summary>
        public virtual void VIEW_Sair(object sender = null, RoutedEventArgs e = null)
        {
            Close();
        }

        #endregion

        #region Ciclo da janela

        /// <summary>
        /// Limpa os controles de entrada da tela que não estão ligados por Binding: textos,
        /// senhas, seleções, datas e marcações. Grades e a barra de ações não mudam.
        /// </summary>
        public virtual void VIEW_LimparDados(object sender = null, RoutedEventArgs e = null)
        {
            LimpaControles(this);
        }

        private static void LimpaControles(DependencyObject pRaiz)
        {
            foreach (object filho in LogicalTreeHelper.GetChildren(pRaiz))
            {
                var d = filho as DependencyObject;
                if (d == null || d is Menu || d is DataGrid || d is ListBox)
                    continue;
                if (d is TextBox && !BindingOperations.IsDataBound(d, TextBox.TextProperty))
                    ((TextBox)d).Clear();
                else if (d is PasswordBox)
                    ((PasswordBox)d).Clear();
                else if (d is ComboBox && !BindingOperations.IsDataBound(d, Selector.SelectedItemProperty)
                         && !BindingOperations.IsDataBound(d, Selector.SelectedValueProperty)
                         && !BindingOperations.IsDataBound(d, Selector.SelectedIndexProperty))
                {
                    ((ComboBox)d).SelectedIndex = -1;
                    if (((ComboBox)d).IsEditable)
                        ((ComboBox)d).Text = "";
                }
                else if (d is DatePicker && !BindingOperations.IsDataBound(d, DatePicker.SelectedDateProperty))
                    ((DatePicker)d).SelectedDate = null;
                else if (d is CheckBox && !BindingOperations.IsDataBound(d, ToggleButton.IsCheckedProperty))
                    ((CheckBox)d).IsChecked = false;
                else if (!ViewHelper.IsControleDeEntrada(d))
                    LimpaControles(d);
            }
        }

        /// <summary>
        /// Ligado ao Loaded de toda tela (roda antes do VIEW_Loaded próprio da tela, se houver).
        /// Ao abrir: põe o foco no primeiro campo de texto habilitado, se nada tiver o foco.
        /// </summary>
        private void VIEW_Loaded(object sender, RoutedEventArgs e)
        {
            var focado = Keyboard.FocusedElement as Visual;
            if (focado != null && IsAncestorOf(focado))
                return;
            TextBoxBase primeiro = PrimeiroCampo(this);
            if (primeiro != null)
                Keyboard.Focus(primeiro);
        }

        private static TextBoxBase PrimeiroCampo(DependencyObject pRaiz)
        {
            foreach (object filho in LogicalTreeHelper.GetChildren(pRaiz))
            {
                var campo = filho as TextBoxBase;
                if (campo != null && campo.IsEnabled && campo.IsVisible && !campo.IsReadOnly)
                    return campo;
                var d = filho as DependencyObject;
                if (campo == null && d != null && !(d is Menu) && !ViewHelper.IsControleDeEntrada(d))
                {
                    TextBoxBase achado = PrimeiroCampo(d);
                    if (achado != null)
                        return achado;
                }
            }
            return null;
        }

        /// <summary>
        /// Ligado ao Closing de toda tela (roda antes do VIEW_Closing próprio da tela, se houver).
        /// Ao fechar: devolve a ativação à janela dona, para ela não ficar atrás de outros
        /// programas.
        /// </summary>
        private void VIEW_Closing(object sender, CancelEventArgs e)
        {
            if (!e.Cancel && Owner != null)
                Owner.Activate();
        }

        #endregion
    }
}
