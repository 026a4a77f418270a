/*
 * Day schedule window. For the date picked in the calendar, or today, it asks the controller for a
 * matrix of rows whose cells hold Horario objects and shows it read-only in a grid. Marking opens
 * the slot editor for the current cell and deleting removes that cell's slot. Both actions rebuild
 * the grid afterwards, as do changes of date or service selection. Cells map to slots by column:
 * the first column holds no slot, so a column's slot sits at objeto_valor index DisplayIndex - 1.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Core.MVC;
using Main.CONTROLLERS;

namespace Main.VIEWS._Servico
{
    /// <summary>
    /// Interação lógica para AgendaServicoView.xaml
    /// </summary>
    public partial class AgendaServicoView : VIEW
    {
        AgendaServicoController controller = new AgendaServicoController();
        OBJETOS.Profissional profissionalSelecionado = new OBJETOS.Profissional();
        OBJETOS.Horario horario;
       
        public AgendaServicoView()
        {
            InitializeComponent();
            AtualizaDataGridHorarios();
            this.VIEW_SetMenuBar(this.MenuBar, "C");
            cldAgenda.SelectedDate = DateTime.Now;
            // When no professional exists, the window closes right after it is built.
            if (!controller.ExisteProfissional()) this.Close();
        }

        private void AtualizaDataGridHorarios()
        {
            DateTime date = cldAgenda.SelectedDate ?? DateTime.Now;

            List<Core.HELPERS.DataGridMatriz> dgMatriz = controller.GetMatrizHorariosParaServico(date);
            Core.HELPERS.DataGridHelper.SetMatrizReadOnly(dgdHoraDoDia, dgMatriz);
        }

        private void mniMarcarHorarios_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OBJETOS.Horario horario = GetHorarioFromView();
                controller.ChamaCadastroHorarios(horario);
                AtualizaDataGridHorarios();
            }
            catch(Exception ex) 
            {
                // These exceptions come from a click outside a slot cell or on an empty cell and
                // are ignored silently; any other failure is shown.
                if(ex is NullReferenceException || ex is InvalidOperationException || ex is IndexOutOfRangeException) return;
                Core.HELPERS.Mensagem.Falha("Não foi possível marcar o horário.", ex);
            }
        }

        private OBJETOS.Horario GetHorarioFromView()
        {
            DataGridColumn coluna = dgdHoraDoDia.CurrentColumn;
            Core.HELPERS.DataGridMatriz item = dgdHoraDoDia.CurrentItem as Core.HELPERS.DataGridMatriz;
            // The row is taken from the current cell, then the selected value, then the selected
            // item. If all three are null, or no column is current, the lookup below throws, and
            // mniMarcarHorarios_Click handles that error. Example: a cell in the column at
            // DisplayIndex 3 reads objeto_valor[2].
            if (item == null) item = dgdHoraDoDia.SelectedValue as Core.HELPERS.DataGridMatriz;
            if (item == null) item = dgdHoraDoDia.SelectedItem as Core.HELPERS.DataGridMatriz;

            return item.objeto_valor[(coluna.DisplayIndex - 1)] as OBJETOS.Horario;
        }

        private void lsbServicos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AtualizaDataGridHorarios();
        }

        private void cldAgenda_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            AtualizaDataGridHorarios();
        }

        private void btnDeletar_Click(object sender, RoutedEventArgs e)
        {

            Core.HELPERS.DataGridMatriz item = dgdHoraDoDia.CurrentItem as Core.HELPERS.DataGridMatriz;
            // No current cell, or the hour column (no slot): nothing to delete.
            if (item == null || dgdHoraDoDia.CurrentColumn == null || dgdHoraDoDia.CurrentColumn.DisplayIndex < 1) return;
            OBJETOS.Horario h = item.objeto_valor[(dgdHoraDoDia.CurrentColumn.DisplayIndex - 1)] as OBJETOS.Horario;

            // Cells with no Horario, or with one whose id is 0, are skipped, but the grid is still
            // rebuilt.
            if(h != null && h.id != 0) controller.DeleteHorario(h);

            AtualizaDataGridHorarios();
        }

        private void dgdHoraDoDia_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The Delete key runs the same delete path on the current cell.
            if (e.Key == Key.Delete) btnDeletar_Click(sender, e);
        }

        private void btnMarcaHora_Click(object sender, RoutedEventArgs e)
        {
            mniMarcarHorarios_Click(sender, e);
        }

        private void btnApagarHora_Click(object sender, RoutedEventArgs e)
        {
            btnDeletar_Click(sender, e);
        }

        
    }
}
