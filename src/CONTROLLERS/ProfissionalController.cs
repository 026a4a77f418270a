/*
 * Passes professional records between the screens and the models and keeps the most recently
 * fetched list in listProfissionais, so later calls can read it without going back to the model.
 * Saving first hands the professional to the model and then asks the model to save the one it now
 * holds. States and cities are loaded for address input, with cities looked up by a state id.
 */
using System;
using System.Collections.Generic;
using Main.OBJETOS;
using Core.MVC;
using System.Windows.Controls;
using System.Windows;
using Main.MODELS._Servicos;
using Core.ENUM;
using Core.HELPERS;
using Main.MODELS._Auxiliares;

namespace Main.CONTROLLERS
{
    public class ProfissionalController : CONTROLLER
    {
        public ProfissionalModel model = new ProfissionalModel();
        public List<Profissional> listProfissionais;
        public Profissional profissional = new Profissional();
        public EstadoModel estadoModel = new EstadoModel();
        public CidadeModel cidadeModel = new CidadeModel();
        public int indexList;
        public bool SalvarProfissional(Profissional pProfissional)
            {
                try
                {
                    // SetProfissional must come before Salva: Salva takes no argument and saves
                    // whatever professional the shared model currently holds.
                    model.SetProfissional(pProfissional);
                    return model.Salva();
                }
                catch (Exception e)
                {
                    // A failed save goes to the base controller's handler and returns false, so
                    // callers can tell it apart from a successful save.
                    CONTROLLER_TrataException(e);
                    return false;
                }
            }

        /// <summary>
        /// This overload keeps its result in listProfissionais instead of returning it. A null
        /// filter is passed to the model unchanged.
        /// </summary>
        internal void GetListProfissionais(Profissional pFiltro = null)
        {

            if (pFiltro != null)
            {
                listProfissionais = model.GetListProfissionais(pFiltro);
                return;
            }
            listProfissionais = model.GetListProfissionais(pFiltro);

        }

        /// <summary>
        /// Null and empty search text both go to the model as given; the result is also kept in
        /// listProfissionais.
        /// </summary>
        internal List<Profissional> GetListProfissionais(string pFiltro = null)
        {
            if (!String.IsNullOrEmpty(pFiltro))
            {
                listProfissionais = model.GetListProfissionais(pFiltro);
            }
            else { listProfissionais = model.GetListProfissionais(pFiltro); }
            return listProfissionais;
        }

        /// <summary>
        /// Replaces listProfissionais with the inactive professionals, so any later use of that field
        /// sees this list.
        /// </summary>
        internal List<Profissional> GetListProfissionaisInativos(string pFiltro = null)
        {
                listProfissionais = model.GetListProfissionaisInativos(pFiltro);
            return listProfissionais;
        }

        internal List<Estado> GetListEstados()
        {
            return estadoModel.GetListEstados();
        }

        /// <summary>
        /// pEstadoId should be the id of a state from GetListEstados.
        /// </summary>
        internal List<Cidade> GetListCidades(long pEstadoId)
        {
            return cidadeModel.GetListCidades(pEstadoId);
        }

        public void DeleteProfissional(Profissional pProfissional)
        {
            try
            {
                model.Deleta(pProfissional);
            }
            catch (Exception ex)
            {
                // Delete errors only show a message box with the exception text and are not
                // rethrown, so the caller cannot tell that the delete failed.
                MessageBox.Show("Não foi possível deletar fornecedor. Motivo: " + ex.Message);

            }
        }

        internal long GetProximoCodigo()
        {  
            return model.GetProximoCodigo(); 
        }
    }
}
