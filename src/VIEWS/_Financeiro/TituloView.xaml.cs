/*
 * Edits a financial title bound as the window's DataContext. Every new record starts with the
 * emission and due dates set to now. Saving copies the selected type's value onto the bound title
 * and passes it to the controller. The type combo box is filled from TiposTitulo.GetTipos() and
 * marked as required during construction. A check box shows or hides an options group and resizes
 * the window to fit it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core.MVC;
using Main.CONTROLLERS;
using Main.CONTROLLERS._Financeiro;
using Main.OBJETOS;
using Core.HELPERS;
using Core.INTERFACES;
using Core.UTIL;

namespace Main.VIEWS._Financeiro
{
  /// <summary>
  /// Interaction logic for TituloView.xaml
  /// </summary>
  public partial class TituloView : VIEW, ICadastro
  {
    TitulosController controller = new TitulosController();
    Titulo titulo = new Titulo();
   
    public TituloView()
    {
      this.InitializeComponent();
      this.VIEW_SetMenuBar(this.MenuBar, "S,N,C");
      this.cbxTipo.ItemsSource = TiposTitulo.GetTipos();
      VIEW_NovoDado();
      Valida.IsObrigatorio(this.cbxTipo);
    }

    public override void VIEW_SalvarDados(object sender, RoutedEventArgs e)
    {
      TiposTitulo tipoSelecionado =  cbxTipo.SelectedItem as TiposTitulo;
      if (tipoSelecionado != null)
      {
        // Both dates are nullable, so if either is empty the comparison is false and saving goes
        // on; equal dates also pass.
        if (dtpDataEmissao.SelectedDate  > this.dtpDataVencimento.SelectedDate)
        {
          Mensagem.Alert("Data de Vencimento deve ser maior que a Data de Emissão.", "Atenção");
          return;
        }
        // This reads the object VIEW_NovoDado put in DataContext; the local shadows the field of
        // the same name.
        Titulo titulo = this.DataContext as Titulo;
        titulo.tipo = tipoSelecionado.valor;
        this.controller.SalvaTitulo(titulo);
      }
      else
      {
        Mensagem.Show("Tipo de Título deve ser selecionado.");
      }
    }

    public override void VIEW_NovoDado(object sender = null, RoutedEventArgs e = null)
    {
      titulo = new Titulo();
      titulo.data_emissao = titulo.data_vencimento = System.DateTime.Now;
      this.DataContext = titulo;
    }
    
    private void cbxLancarParcelas_Checked(object sender, RoutedEventArgs e)
    {
      // Comparing with true treats an unset (null) check state the same as unchecked.
      if (cbxLancarParcelas.IsChecked == true)
      {
        // 380 is the height with the options group visible and 300 without it.
        this.Height = 380;
        this.gpbOpcoes.Visibility = Visibility.Visible;
      }
      else
      {
        this.Height = 300;
        this.gpbOpcoes.Visibility = Visibility.Collapsed;
      }
    }

	}
}
