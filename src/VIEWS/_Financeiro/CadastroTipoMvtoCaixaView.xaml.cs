/*
 * Grid editor for cash movement types. On construction it loads the list filtered by the search
 * box and asks the controller for the next free codigo. As rows load, any row whose codigo is 0
 * gets the running proximoCodigo. Saving sends the grid's updated list to the controller and then
 * reloads the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Core.HELPERS;
using Core.UTIL;
using Main.OBJETOS;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Financeiro;
using Core.MVC;
using Main.VIEWS;
using Core.INTERFACES;
using Core;

namespace Main.VIEWS._Financeiro
{
    /// <summary>
    /// Interaction logic for CadastroTipoMvtoCaixaView.xaml
    /// </summary>
    public partial class CadastroTipoMvtoCaixaView : VIEW, ICadastro
    {
        TipoMvtoCaixaController controller = new TipoMvtoCaixaController();

        public CadastroTipoMvtoCaixaView()
        {
		    InitializeComponent();
            // The menu bar is set up with the "S,C" options before the first search fills the
            // grid.
            VIEW_SetMenuBar(MenuBar, "S,C");
		    VIEW_PesquisarDados(this, new RoutedEventArgs());
		    proximoCodigo = controller.GetProximoCodigo();
	    }

        public override void VIEW_PesquisarDados(object sender, RoutedEventArgs e)
        {
            List<TipoMovimento> list = controller.GetListTipoMvtoCaixa(txtBuscaGeral.Text);

            dgdTipoMvtoCaixa.ItemsSource = list;
        }

        public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
        {
            // The as-cast gives null if the helper returns anything other than a
            // List<TipoMovimento>.
            controller.SalvarTipoMvtoCaixa(DataGridHelper.GetListAtualizado(dgdTipoMvtoCaixa) as List<TipoMovimento>);
            VIEW_PesquisarDados(sender, e);
        }

        private void txtBuscaGeral_KeyDown(object sender, KeyEventArgs e)
        {
            // Tests the live state of the Return key rather than e.Key.
            if (Keyboard.IsKeyDown(Key.Return))
                VIEW_PesquisarDados(sender, e);
        }

        private void dgdTipoMvtoCaixa_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Running next code, seeded from the controller and raised once per loaded row.
        /// </summary>
        long proximoCodigo;
        private void dgdTipoMvtoCaixa_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            try
            {
                // For the grid's new-item placeholder row the as-cast yields null. That lands in
                // the NullReferenceException catch, and the counter does not advance.
                if ((e.Row.Item as TipoMovimento).codigo == 0)
                    (e.Row.Item as TipoMovimento).codigo = proximoCodigo;
                // The counter advances for every loaded row, not only for rows given a code. For
                // example, with proximoCodigo 5, a row with codigo 2 moves it to 6, and a
                // following row with codigo 0 then gets 6 and moves it to 7.
                proximoCodigo++;
            }
            catch (NullReferenceException)
            {
            }
            catch (InvalidOperationException)
            {
            }
        }

        private void dgdTipoMvtoCaixa_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {

        }

     
    }
}
