/*
 * Adds a package's services to an order. The user picks a package, which loads its items and
 * total, and optionally a professional, which looks up the commission rate. OK then expands each
 * package item into one order line per unit. Properties are bound through DataContext = this, and
 * PropriedadeAlterada with an empty name makes the bindings reread all of them after each change.
 * The caller reads the produced lines through GetItensComanda once the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Core.MVC;
using Main.MODELS._Servicos;
using Main.OBJETOS;
using System.ComponentModel;

namespace Main.VIEWS._Servico._Comanda
{
    public partial class Aux_LancaPacoteComandaVIEW : VIEW, INotifyPropertyChanged
    {

        /// <summary>
        /// Filled by VIEW_OkSelecionar and read by the caller through GetItensComanda after the
        /// window closes; it starts empty and is created anew each time a package is picked.
        /// </summary>
        public List<AuxItensComanda> listItensComanda = new List<AuxItensComanda>();
        public event PropertyChangedEventHandler PropertyChanged;
        public Comanda comanda;
        public Cliente cliente;
        public DateTime dataEmissao { get; set; }
        public Profissional profissional { get; set; }
        public Pacote pacote { get; set; }
        public List<ItemPacote> listItensPacote { get; set; } = new List<ItemPacote>();
        public float valorTotal { get; set; }
        public float taxaComissao { get; set; }
        public float valorComissao { get; set; }
        public long quantidade { get; set; }

        public void Inicializa()
        {
            InitializeComponent();
            this.VIEW_SetMenuBar(this.MenuBar, "O,C");
            this.dataEmissao = DateTime.Today;
            // Set after dataEmissao, so the first binding pass already shows today without a
            // change notice.
            DataContext = this;
        }

        public Aux_LancaPacoteComandaVIEW(Comanda pComanda, Cliente pCliente)
        {
            this.comanda = pComanda;
            this.cliente = pCliente;
            Inicializa();
        }

        #region VIEW Funcoes
        public override void VIEW_OkSelecionar(object sender, RoutedEventArgs e)
        {
            for (var i = 0; i < listItensPacote.Count; i++)
            {
                var item = listItensPacote[i];
                // Example: an item with quantidade 3 and valor 50 at a 10% rate yields three
                // lines, each with quantity 1, valor_unitario 50 and valor_comissao 5.
                for (int j = 0; j < item.quantidade; j++)
                {
                    AuxItensComanda it = new AuxItensComanda
                    {
                        data_movimento = this.dataEmissao,
                        comanda = this.comanda,
                        descricao = "Serviço em Pacote",
                        cliente = this.cliente,
                        obj_Pacote = this.pacote,
                        servico = item.obj_Servico,
                        valor_unitario = item.valor,
                        valor_comissao = item.valor * (this.taxaComissao / 100),
                        quantidade = 1,
                        realizado = 0
                    };
                    // With no professional chosen, the lines are left without one.
                    if(profissional != null)
                        it.profissional = this.profissional;

                    listItensComanda.Add(it);
                }
            }
            // Closes without setting DialogResult, so the outcome is carried by the produced
            // lines, not by the dialog result.
            Close();
        }

        /// <summary>
        /// Used to load the chosen package's items.
        /// </summary>
        PacoteModel pacoteModel = new PacoteModel();

        #endregion

        #region EVENTS
        private void btnSelecaoPacote_Click(object sender, RoutedEventArgs e)
        {
            // Drops lines from any earlier run before a new package is picked.
            listItensComanda = new List<AuxItensComanda>();
            ListaParaSelecaoView busca = new ListaParaSelecaoView();
            // The code box text becomes an exact-match filter on codigo or descricao. A cancelled
            // pick gives a null pacote, which is passed to GetItensDoPacote as it is.
            pacote = busca.ShowLista<Pacote>(new PacoteModel(), new string[] { "codigo", "descricao" }, txtCodigoPacote.Text) as Pacote;
            listItensPacote = pacoteModel.GetItensDoPacote(pacote);
            valorTotal = 0.0f;
            listItensPacote.ForEach(x =>
            {
                // Total is the sum of valor × quantidade: items (50, 2) and (30, 1) give 130.
                // valorComissao is not recomputed here, only when a professional is picked or
                // calculate is pressed.
                valorTotal += x.valor * x.quantidade;
            });
            PropriedadeAlterada(null, "");
        }
        private void btnSelecaoProfissional_Click(object sender, RoutedEventArgs e)
        {
            ListaParaSelecaoView busca = new ListaParaSelecaoView();
            profissional = busca.ShowLista<Profissional>(new ProfissionalModel(), new string[] { "codigo", "nome" }, txtProfissionalCodigo_ItemComanda.Text) as Profissional;
            // Recomputes rate and commission for the newly picked professional.
            btnCalcularValores_Click(sender, e);
            PropriedadeAlterada(null, "");
        }
        private void btnCalcularValores_Click(object sender, RoutedEventArgs e)
        {
            // Uses the service of the chosen package's first item when there is one; otherwise an
            // empty Servico is passed to the rate lookup.
            Servico servico = new Servico();
            try
            {
                servico = listItensPacote[0].obj_Servico;
            }
            catch(Exception ex) { }

            // The rate for the first item's service is applied to the whole total, so 130 at 10%
            // gives 13. OK uses the same rate for each line.
            taxaComissao = (float)new ProfissionalModel().GetPercentualComissao(profissional, servico);
            valorComissao = valorTotal * (taxaComissao / 100);
            PropriedadeAlterada(null, "");
        }

        private void PropriedadeAlterada(object sender = null, string propertyName = "")
        {
            // A null sender becomes this window; the empty name makes WPF refresh every binding on
            // it.
            if (sender == null) sender = this;
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(sender, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #region GetSet
        public List<AuxItensComanda> GetItensComanda()
        {
            return this.listItensComanda;
        }
        #endregion
    }
}
