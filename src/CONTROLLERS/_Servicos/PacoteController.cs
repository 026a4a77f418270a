/*
 * Keeps the package being edited, its items and the list of packages for the screen, and sends
 * every read and write through one PacoteModel. NovoPacote or SetPacoteSelecionado makes a package
 * current and clears or loads its items. AdicionaServico and RemoveItemPacote change the items in
 * memory only. Salvar stores the package and reads it back by codigo to learn its id, then points
 * each item at that id and stores the items before reloading the list. ListPacotesRefresh must
 * fill listaPacotes before NovoPacote or Deleta use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Main.OBJETOS;

namespace Main.CONTROLLERS._Servicos
{
    public class PacoteController : Core.MVC.CONTROLLER
    {
        public PacoteController()
        {

        }

        private MODELS._Servicos.PacoteModel model = new MODELS._Servicos.PacoteModel();

        private List<ItemPacote> _itensPacote;

        public Pacote pacote { get; set; }

        public List<Pacote> listaPacotes { get; set; }

        /// <summary>
        /// Assigning a whole list runs both base-class calls, the same pair Salvar runs after a
        /// stored save, while Add and Remove on the list run only CONTROLLER_PropriedadeAlterada.
        /// </summary>
        public List<ItemPacote> itensPacote {
            get
            {
                return _itensPacote;
            }
            set
            {
                _itensPacote = value;
                CONTROLLER_PropriedadeAlterada();
                CONTROLLER_SetAlteracaoCommitada();
            }
        }

        /// <summary>
        /// Recomputed on each read: items of quantity 2 at 10.0 and quantity 1 at 5.5 give 2*10.0 +
        /// 1*5.5 = 25.5, and a null or empty list gives 0.
        /// </summary>
        public double valorTotal
        {
            get
            {
                if (itensPacote != null && itensPacote.Count>0)
                {
                    return itensPacote.Sum(x => x.quantidade * x.valor);
                }
                else
                {
                    return 0;
                }
            }
        }

        internal void ListPacotesRefresh()
        {
            listaPacotes = model.MODEL_GetAll<Pacote>();
        }

        /// <summary>
        /// listaPacotes must not be null here, or Where throws ArgumentNullException.
        /// </summary>
        internal void NovoPacote()
        {
            pacote = new Pacote();

            // A package with id 0 is unsaved; only one may sit in the list at a time, so a second
            // "new" adds no row, but still shows a blank package with no items.
            if (listaPacotes.Where(x => x.id == 0).FirstOrDefault()==null)
            {
                listaPacotes.Add(pacote);
            }
            itensPacote = new List<ItemPacote>();
            CONTROLLER_PropriedadeAlterada();
        }

        internal void Salvar()
        {
            Pacote pacoteAux = this.pacote;

            if (model.SalvaPacote(pacoteAux))
            {
                // The package is looked up again by codigo to get its stored id, which a package
                // from NovoPacote lacks; the loop then replaces the 0 that AdicionaServico put in
                // each item's pacote_id. itensPacote must not be null.
                this.pacote = model.GetPacoteByCodigo(pacoteAux.codigo);

                for (int i = 0; i < itensPacote.Count; i++)
                {
                    itensPacote[i].pacote_id = this.pacote.id;
                }

                List<ItemPacote> lItensPacote = itensPacote;

                model.SalvaItensPacote(lItensPacote, this.pacote);

                // Assigning the same list back runs the setter and its base calls, which the
                // in-place changes above did not.
                this.itensPacote = lItensPacote;

                ListPacotesRefresh();

                // Only a stored package clears the altered flag; a failed save keeps the edits
                // marked as unsaved.
                CONTROLLER_PropriedadeAlterada();
                CONTROLLER_SetAlteracaoCommitada();
            }
        }

        internal void Deleta()
        {
            // Only a package with a nonzero id reaches the model; an unsaved one is just taken out
            // of the list.
            if (pacote!=null && this.pacote.id != 0)
            {
                model.DeletaPacote(pacote);
            }

            listaPacotes.Remove(pacote);

            CONTROLLER_PropriedadeAlterada();
            CONTROLLER_SetAlteracaoCommitada();
        }

        internal void SetPacoteSelecionado(Pacote pPacoteSelecionado)
        {
            // A true answer saves the current package before switching; otherwise its unsaved
            // edits are lost when the new package's items are loaded below.
            if (CONTROLLER_isAlterado())
            {
                if (Core.HELPERS.Mensagem.PerguntaSimNaoCancela("Deseja salvar alterações?"))
                {
                    Salvar();
                }
            }

            pacote = pPacoteSelecionado;
            itensPacote = model.GetItensDoPacote(pacote);

            CONTROLLER_PropriedadeAlterada();
            CONTROLLER_SetAlteracaoCommitada();
        }

        public void GetItensDoPacote()
        {
            itensPacote = model.GetItensDoPacote(pacote);
        }

        internal void AdicionaServico(OBJETOS.Servico pServico)
        {
            if (pServico!=null && Core.UTIL.Valida.IsObjetoSelecionado(pacote, "Pacote")==true)
            {
                // Services are matched by servico_id, so each service can be in a package once.
                if (itensPacote.Count(x => x.servico_id == pServico.id) > 0)
                {
                    Core.HELPERS.Mensagem.Show("Este serviço já se encontra no pacote.");
                    return;
                }

                // pacote_id comes from the current package and is 0 while it is unsaved; Salvar
                // repoints it later. The item is priced from the service.
                ItemPacote itemPacote = new ItemPacote(){ pacote_id=this.pacote.id, servico_id=pServico.id, obj_Servico=pServico, valor=pServico.valor };
                itensPacote.Add(itemPacote);

                CONTROLLER_PropriedadeAlterada();
            }
        }

        internal void RemoveItemPacote(ItemPacote pItemPacote)
        {
            // List.Remove matches by Equals; an item not found leaves the list unchanged but still
            // runs the change call.
            itensPacote.Remove(pItemPacote);
            CONTROLLER_PropriedadeAlterada();
        }

        /// <summary>
        /// Returns false only when the prompt or Salvar throws; otherwise it returns true whether
        /// or not the user chose to save.
        /// </summary>
        internal bool SalvouAlteracoes()
        {
            try
            {
                if (CONTROLLER_isAlterado())
                {
                    if (Core.HELPERS.Mensagem.PerguntaSimNaoCancela("Deseja salvar alterações?"))
                    {
                        Salvar();
                        return true;
                    }
                    else
                    {
                        return true; ;
                    }
                }
                else
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}
