/*
 * Edits item categories and their subcategories. model is the single CategoriaItensModel used for
 * every query; categoriaitens holds the category being edited and listSubCategoriaItens holds its
 * children. SetCategoriaItens either loads an existing category with its subcategories or calls
 * Novo for a blank one with the next free code. AdicionaSubcategoria appends rows, and Salva
 * stores the category first so that its new id can be stamped on unsaved subcategories before they
 * are written.
 */
using System;
using System.Collections.Generic;
using Main.MODELS._Suprimentos;
using Main.OBJETOS;
using System.Windows;

namespace Main.CONTROLLERS._Suprimentos
{
    public class CategoriaItensController : Core.MVC.CONTROLLER
    {
        public CategoriaItensModel model = new CategoriaItensModel();

        private CategoriaItens _categoriaitens = new CategoriaItens();
        public CategoriaItens categoriaitens
        {
            get { return _categoriaitens; }
            set
            {
                _categoriaitens = value;
                CONTROLLER_PropriedadeAlterada(this, "categoriaitens");
            }
        }

        public List<CategoriaItens> listCategoriaItens { get; set; }

        public List<SubCategoriaItens> listSubCategoriaItens { get; set; }

        internal void ListCategoriaItensRefresh(String pFiltro = null)
        {
            if (pFiltro != null)
            {
                listCategoriaItens = model.BuscaCategoriaItens(pFiltro);
            }
            else {
                listCategoriaItens = model.BuscaCategoriaItens(pFiltro);
            }

            CONTROLLER_PropriedadeAlterada("listCategoriaItens");
        }

        internal void ListSubCategoriaItensRefresh(String pFiltro = null)
        {
            // Reads the subcategories of the current categoriaitens, so it must run after that
            // property is set. pFiltro is not used.
            listSubCategoriaItens = model.BuscaSubCategoriasDeCategoria(categoriaitens);
            CONTROLLER_PropriedadeAlterada("listSubCategoriaItens");
        }

        /// <summary>
        /// Returns the list and also stores it in listCategoriaItens. An empty or null filter loads
        /// every category; any other text goes to the general search.
        /// </summary>
        internal List<CategoriaItens> GetListCategoriaItens(String pFiltro = null)
        {
            if (!String.IsNullOrEmpty(pFiltro))
            {
                listCategoriaItens = model.BuscaGeralCategoriaItens(pFiltro);
            }
            else
            {
                listCategoriaItens = model.BuscaAllCategoriaItens();
            }
            return listCategoriaItens;
        }

        /// <summary>
        /// The item is removed from listCategoriaItens only when model.Deletar reports success. Any
        /// exception is shown to the user instead of propagating.
        /// </summary>
        public void DeleteCategoriaItens(CategoriaItens pCategoriaItens)
        {
            try
            {
                model.objeto = pCategoriaItens;
                if (model.Deletar())
                {
                    listCategoriaItens.Remove(pCategoriaItens);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Não foi possível deletar categoria. Motivo: " + e.Message);
            }
        }

        internal Int64 GetProximoCodigo()
        {
            return model.GetProximoCodigo();
        }

        internal void Novo()
        {
            categoriaitens = new CategoriaItens();
            categoriaitens.codigo = model.GetProximoCodigo();
            listSubCategoriaItens = new List<SubCategoriaItens>();
            try
            {
                CONTROLLER_PropriedadeAlterada("");
            }
            catch (ArgumentNullException)
            {
                
            }
        }

        internal bool Salva()
        {
            // The returned id replaces categoriaitens.id. An id of 0 skips the subcategory step.
            categoriaitens.id = model.MODEL_SalvaReturnID(categoriaitens);
            if (categoriaitens.id != 0 && listSubCategoriaItens != null)
            {
                List<SubCategoriaItens> list = new List<SubCategoriaItens>();
                foreach (SubCategoriaItens sci in listSubCategoriaItens)
                {
                    // Only rows with no parent yet get the new id; rows that already carry a
                    // category id keep it.
                    if (sci.categoria_itens_id == 0) { sci.categoria_itens_id = categoriaitens.id; }
                    list.Add(sci);
                }
                model.SalvaSubCategorias(list, categoriaitens);
            }
            // Returns true in every path, whatever the two saves do.
            return true;
        }

        internal void Delete()
        {
            if (categoriaitens != null)
            {
                model.MODEL_Deleta(categoriaitens);
            }
        }

        internal void SetCategoriaItens(CategoriaItens pCategoriaItens)
        {
            if (pCategoriaItens != null)
            {
                this.categoriaitens = pCategoriaItens;
                ListSubCategoriaItensRefresh(null);
            }
            else
            {
                Novo();
            }
        }

        public void AdicionaSubcategoria()
        {
            // Codes follow the list size: with three rows, the new one gets codigo 4. Throws if
            // listSubCategoriaItens is null, so Novo or SetCategoriaItens must run first.
            int cod = listSubCategoriaItens.Count + 1;
            listSubCategoriaItens.Add(new SubCategoriaItens() { codigo = cod});
        }
    }
}
