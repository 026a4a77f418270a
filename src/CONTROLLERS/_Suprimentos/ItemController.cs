/*
 * Holds the state of the item edit screen. Categories load once in the constructor; assigning a
 * category reloads its subcategory list, and assigning a subcategory writes its id into the
 * current item. SetItem fills the category first and the subcategory after, while Novo starts a
 * blank active item with the next code. The image property reads the picture from the item's
 * stored path and writes a picked image's path back to it.
 */
using System;
using System.Collections.Generic;
using Core.MVC;
using Main.OBJETOS;
using Main.MODELS._Suprimentos;
using System.Windows;
using Core.HELPERS;
using System.Windows.Media.Imaging;

namespace Main.CONTROLLERS._Suprimentos
{
    public class ItemController : Core.MVC.CONTROLLER
    {
        #region Atributos

        private Main.OBJETOS.CategoriaItens _categoriaitens;
        private SubCategoriaItens _subCategoriaItens;
        /// <summary>
        /// The item starts non-null, so the subcategory and image setters have an item to write
        /// into before SetItem or Novo is called.
        /// </summary>
        private Item _item = new Item();
        private BitmapImage _imagemItem;
        #endregion 

        #region Propriedades

        public List<CategoriaItens> listCategoriaItens { get; set; }

        public List<SubCategoriaItens> listSubCategoriaItens { get; set; } 

        public CategoriaItens categoriaitens
        {
            get
            {
                return _categoriaitens;
            }
            set
            {
                _categoriaitens = value;
                // A null category leaves listSubCategoriaItens holding the previous category's
                // subcategories.
                if(value != null)
                    listSubCategoriaItens = categoriaItensModel.BuscaSubCategoriasDeCategoria(_categoriaitens);
            }
        }

        public SubCategoriaItens subCategoriaItens 
        {
            get
            {
                return _subCategoriaItens;
            }
            set
            {
                _subCategoriaItens = value;
                // A null subcategory leaves the item's sub_categoria_itens_id unchanged.
                if (value != null)
                    _item.sub_categoria_itens_id = value.id;
            }
        }

        /// <summary>
        /// Itens
        /// </summary>
        public Item item 
        {
           get
           {
               return _item;
           }
           set
           {
               _item = value;
               // Only this setter raises a change notice; the category setters do not, so callers
               // raise one themselves afterwards.
               CONTROLLER_PropriedadeAlterada(this, "item");
           }
       
        }

    
        public List<Item> listItem
        {
            get;
            set;
        }
    

        /// <summary>
        /// Imagem do Item
        /// </summary>
        public BitmapImage imagemItem
        {
            get {
                // Each read builds the image again from the item's url_imagem through FileHelper;
                // with no item an empty BitmapImage comes back.
                if(_item != null)
                    return FileHelper.GetImagem(_item.url_imagem);
                return new BitmapImage();
            }
            set
            {
                // The item keeps the file path the image was loaded from (its UriSource, else its
                // BaseUri); value must not be null.
                _item.url_imagem = (value.UriSource ?? value.BaseUri).LocalPath;
                _imagemItem = value;
            }
        }
        #endregion Propriedades

        /// <summary>
        /// Instancia dos objetos de modelos
        /// </summary>
        #region Modelos

        public Main.MODELS._Suprimentos.ItemModel model = new ItemModel();
        public Main.MODELS._Suprimentos.CategoriaItensModel categoriaItensModel = new CategoriaItensModel();


        #endregion

        #region Ctors

        public ItemController()
        {
            listCategoriaItens = categoriaItensModel.BuscaAllCategoriaItens();
        }
        #endregion Ctors

        #region Metodos

        /// <summary>
        /// Faz refresh na lista de itens
        /// </summary>
        internal void ListItensRefresh(string pFiltro=null)
        {
            // Any non-null filter, even an empty string, goes to the general search; only null
            // reaches BuscaItens. GetListItens below handles empty strings differently.
            if(pFiltro != null)
                listItem = model.BuscaGeralItens(pFiltro);
            else
                listItem = model.BuscaItens(pFiltro);

            this.CONTROLLER_PropriedadeAlterada("listItem");
        }

        internal List<Item> GetListItens(string pFiltro = null)
        {
            // Null or empty loads every item. The result also replaces listItem, but no change
            // notice is raised.
            if (!string.IsNullOrEmpty(pFiltro))
                listItem = model.BuscaGeralItens(pFiltro);
            else
                listItem = model.BuscaAllItens();
            
            return listItem;
        }

        internal List<CategoriaItens> GetListCategoriaItens()
        {
            return categoriaItensModel.BuscaAllCategoriaItens();
        }

        internal CategoriaItens GetCategoriaItensSubCategoria()
        {
            // subCategoriaItens must already be set; if it is null, this line throws
            // NullReferenceException.
            return categoriaItensModel.GetCategoriaItensById(subCategoriaItens.categoria_itens_id);
        }

        internal List<Main.OBJETOS.SubCategoriaItens> GetListSubCategoriaItens(long pCategoriaItemId)
        {
            // The subcategory search receives a category with only its id set.
            Main.OBJETOS.CategoriaItens c = new CategoriaItens();
            c.id = pCategoriaItemId;
            return categoriaItensModel.BuscaSubCategoriasDeCategoria(c);
        }

       
        /// <summary>
        /// Deleta Item
        /// </summary>
        public void DeleteItem(Item pItem)
        {
            try
            {
                model.objeto = pItem;
                // The item leaves listItem only when the model reports the delete succeeded; any
                // exception goes to a message box instead of the caller.
                if (model.Deletar())
                {
                    this.listItem.Remove(pItem);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Não foi possível deletar fornecedor. Motivo: " + ex.Message);
            }
        }

        internal void Novo()
        {
            item = new Item();
            // The code is taken from the model at creation time, before the item is saved.
            item.codigo = model.GetProximoCodigo();
            item.ativo = 1;
            try
            {
                // An empty property name raises a change notice for every property; an
                // ArgumentNullException from that call is ignored.
                CONTROLLER_PropriedadeAlterada("");
            }
            catch (ArgumentNullException)
            {
            }
        }

        
        internal bool Salva()
        {
            // Saves the current item and returns the model's result; callers decide what to do on
            // false.
            return model.MODEL_Salva<Item>(item);
        }

        internal void Delete()
        {
            if (item != null)
                model.MODEL_Deleta<Item>(item);
        }

        internal void SetItem(Item pItem)
        {
            if (pItem != null)
            {
                item = pItem;
                // The category goes first so its setter reloads listSubCategoriaItens. The notice
                // then publishes that list before the subcategory is assigned, which in turn
                // writes the same id back into the item.
                categoriaitens = categoriaItensModel.GetCategoriaItensById(categoriaItensModel.GetSubCategoriaItensById(pItem.sub_categoria_itens_id).categoria_itens_id);
                this.CONTROLLER_PropriedadeAlterada("");
                subCategoriaItens = categoriaItensModel.GetSubCategoriaItensById(pItem.sub_categoria_itens_id);
            }   
            else
                Novo();
           
        }

        internal void SetCaminhoImagem(string caminho)
        {
            if(item != null)
                item.url_imagem = caminho;
        }

        /// <summary>
        /// Faz refresh na lista de subcategorias
        /// </summary>
        internal void ListSubCategoriasRefresh()
        {
            try
            {
                // If categoriaitens is null and the search throws NullReferenceException, the old
                // list stays, and neither the notice nor the commit below runs.
                this.listSubCategoriaItens = categoriaItensModel.BuscaSubCategoriasDeCategoria(this.categoriaitens);
                this.CONTROLLER_PropriedadeAlterada("");
                this.CONTROLLER_SetAlteracaoCommitada();
            }
            catch (NullReferenceException)
            {
            }
        }

        #endregion
        
    }
}
