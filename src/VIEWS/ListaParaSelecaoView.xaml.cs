/*
 * Modal search-and-pick window. ShowLista builds one grid column per column entry (a name, or
 * name|format), turns an optional filter into an exact-match OR clause, and loads rows through
 * MODEL_GetList. Then it opens the dialog, returns the single match directly, or reports that
 * nothing was found. AtualizaDataGrid reruns the query with a LIKE across all columns on the
 * search box text when Enter is pressed or the search button is clicked. The chosen row ends up in
 * objetoSelecionado, which OK, double-click and Tab from the grid set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Core.MVC;
using Core.HELPERS;
using System.Windows.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using Core.UTIL;

namespace Main.VIEWS
{
    public partial class ListaParaSelecaoView : VIEW
    {
        object objetoSelecionado;
        private Type typeDaLista;
        private string[] colunas;
        private string orderBy;
        /// <summary>
        /// Extra condition built once by ShowLista, always starting with " AND ", and passed
        /// unchanged to every refresh.
        /// </summary>
        private string where;
        /// <summary>
        /// True only while the grid has focus, so Tab confirms a choice only from the grid.
        /// </summary>
        private bool tabSelecao = false;
        MODEL model = new MODEL();

    #region INICIALIZA
        
        public ListaParaSelecaoView()
        {
        }

        public object ShowLista<T>(MODEL pModel, string[] arrColunasClasse, string pFiltro = null, string pWhere = null, string pOrderby = null, string[] pCodigo = null)
        {
            colunas = arrColunasClasse;
            // Example: columns {"codigo","nome"} and filter 5 give " AND ( codigo = '5' OR nome =
            // '5' )"; Substring(2) drops the first OR.
            if(!string.IsNullOrEmpty(pFiltro))
            {
                for (var i = 0; i < arrColunasClasse.Length; i++)
                {
                    // Only the name before '|' goes into the filter; the format part is for
                    // display.
                    string[] campo = arrColunasClasse[i].Split('|');
                    where += string.Format("OR {0} = '{1}' ", campo[0], EscapaTexto(pFiltro));
                }

                where = " AND (" + where.Substring(2) + ")";
            }
            if (!string.IsNullOrEmpty(pWhere))
            {
                where += " AND " + pWhere;
            }
            orderBy = pOrderby;
            // Runs after the filter is built but before dgdLista is used, because the grid exists
            // only after InitializeComponent.
            InitializeComponent();
            this.typeDaLista = typeof(T);
            this.VIEW_SetMenuBar(this.MenuBar, "SL,SR");
            this.model = pModel;

            for (var i = 0; i < arrColunasClasse.Length; i++)
            {
                // Width is split evenly: a grid 600 wide with 2 columns gives 300 per column,
                // minus 2.
                double columnWidth = dgdLista.Width / arrColunasClasse.Length;

                DataGridTextColumn coluna = new DataGridTextColumn();
                coluna.Width = columnWidth - 2;

                var headbind = arrColunasClasse[i].Split('|');
                // With "valor|N2" the header is VALOR, the binding is valor and values show with
                // format N2; underscores become spaces in headers.
                if (headbind.Length > 1)
                {
                    coluna.Header = headbind[0].Replace("_", " ").ToUpper();
                    coluna.Binding = new Binding(headbind[0]);
                    coluna.Binding.StringFormat = headbind[1];
                }
                else
                {
                    coluna.Header = arrColunasClasse[i].Replace("_", " ").ToUpper();
                    coluna.Binding = new Binding(arrColunasClasse[i]);
                }

                dgdLista.Columns.Add(coluna);
            }

            // The first load has an empty search box, so each LIKE '%%' matches any non-null value
            // and only the fixed where limits rows.
            int resultado = AtualizaDataGrid(where, orderBy);

            // More than one row opens the dialog, exactly one is returned without showing it, and
            // zero shows a message. On -1 (a failure already reported) the result stays null.
            if (resultado > 1)
            {
                txtBuscaGeral.Focus();
                bool? confirmado = ShowDialog();

                objetoSelecionado = confirmado == true ? dgdLista.SelectedItem : null;
            }
            else if(resultado == 1)
            {
                try
                {
                    // Takes the only row; the listed exceptions are swallowed, leaving the result
                    // null.
                    objetoSelecionado = ((List<object>)dgdLista.ItemsSource).FirstOrDefault();
                }
                catch (IndexOutOfRangeException ex) { }
                catch (ArgumentOutOfRangeException ex) { }
                catch (InvalidOperationException ex) { }
            }
            else if (resultado == 0)
            {
                Mensagem.Show("Não foi encontrado registro.");
            }
            
            return objetoSelecionado;
        }

        public void SetTitulo(string pTitulo)
        {
            lblTitulo.Content = pTitulo;
        }

        /// <summary>
        /// Searches every column with LIKE on the search box text, joined with OR, plus the fixed
        /// where and order; an error is shown and counted as -1, not as zero rows.
        /// </summary>
        public int AtualizaDataGrid(string pWhere, string pOrderby)
        {
            // Cleared so Tab confirms only after the grid regains focus.
            tabSelecao = false;
            string where = null;
            // The local where hides the field; the field's fixed condition arrives as pWhere and
            // goes to MODEL_GetList separately.
            for (int i = 0; i < colunas.Length; i++)
            {
                var headbind = colunas[i].Split('|');
                if (headbind.Length > 1)
                {
                    where += string.Format("OR {0} like '%{1}%' ", headbind[0], EscapaTexto(txtBuscaGeral.Text));
                }
                else
                {
                    where += string.Format("OR {0} like '%{1}%' ", colunas[i], EscapaTexto(txtBuscaGeral.Text));
                }
            }

            int cont;
            try
            {
                // Substring(2) drops the leading "OR". With no columns, where stays null and this
                // throws, which is caught and returned as -1.
                var lista = this.model.MODEL_GetList(typeDaLista, where.Substring(2), pWhere, pOrderby);
                dgdLista.ItemsSource = lista;
                cont = lista.Count;
            }
            catch (Exception ex)
            {
                Mensagem.Falha("Não foi possível buscar os registros.", ex);
                cont = -1;
            }
            return cont;
        }

        private static string EscapaTexto(string pValor)
        {
            // Doubles single quotes so the text stays inside the SQL string literal; null passes
            // through unchanged.
            return pValor == null ? null : pValor.Replace("'", "''");
        }

        public object GetSelecionado()
        {
            return objetoSelecionado;
        }
        #endregion

        #region VIEW Funcoes
        public override void VIEW_OkSelecionar(object sender, RoutedEventArgs e)
        {
            objetoSelecionado = dgdLista.SelectedItem;
            // Setting DialogResult closes the window and makes ShowDialog in ShowLista return
            // true.
            this.DialogResult = true;
        }
        #endregion

        #region EVENTS
        private void DataGrid_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.VIEW_OkSelecionar(sender, e);
        }

        private void txtFiltroGeral_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        private void dgdLista_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the grid reruns the search instead of confirming the row.
            if (e.Key == Key.Return)
                this.btnPesquisar_Click(null, null);

            // Keyboard.IsKeyDown reads the current key state, not e.Key.
            if (Keyboard.IsKeyDown(Key.Escape))
                this.VIEW_Sair(sender, e);
        }

        public override void VIEW_AtalhosTeclado(object sender, KeyEventArgs e = null)
        {
            if (Keyboard.IsKeyDown(Key.Escape))
            {
                VIEW_Cancelar(sender, e);
            }

            if (Keyboard.IsKeyDown(Key.Tab) && tabSelecao)
            {
                VIEW_OkSelecionar(sender, e);

            }
        }
        #endregion

        #region Eventos

        private void txtBuscaGeral_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // When rows come back, the first one is selected so OK or Tab can pick it at once.
                if (this.AtualizaDataGrid(where, orderBy) > 0)
                    dgdLista.SelectedIndex = 0;
            }
        }
        #endregion

        private void btnPesquisar_Click(object sender, RoutedEventArgs e)
        {
            AtualizaDataGrid(where, orderBy);
        }

        private void dgdLista_GotFocus(object sender, RoutedEventArgs e)
        {
            tabSelecao = true;
        }

        private void dgdLista_LostFocus(object sender, RoutedEventArgs e)
        {
            tabSelecao = false;
        }

        public override void VIEW_Sair(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs on every close, and before ShowDialog returns, so objetoSelecionado is overwritten
        /// here and ShowLista then reads dgdLista.SelectedItem when the dialog was confirmed
        /// (DialogResult true), or returns null when it was closed otherwise.
        /// </summary>
        private void VIEW_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            objetoSelecionado = new object();
        }

    }
}
