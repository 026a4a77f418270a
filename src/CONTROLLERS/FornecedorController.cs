/*
 * Backs a supplier edit-and-list screen. It holds the supplier being edited, the selected state
 * and city, their lookup lists and the photo, and it passes saves, deletes and searches on to
 * FornecedorModel. Setting a non-null estado or cidade copies its id onto the current supplier,
 * and setting estado also reloads listCidades for that state, so the state has to be chosen before
 * the city. Changes are announced through the base class so that bound views refresh. The state
 * list is loaded once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Documents;
using Main.MODELS;
using Main.OBJETOS;
using Main.MODELS._Auxiliares;
using Main.MODELS._Cadastros;
using Core.MVC;
using Core.HELPERS;

namespace Main.CONTROLLERS
{
	public class FornecedorController : CONTROLLER
	{
		//
		// property
		//
        public List<Estado> listEstados { set; get; }
        public List<Cidade> listCidades { set; get; }
        /// <summary>
        /// Assigning null clears the selection but leaves the supplier's estado_id and listCidades
        /// as they were.
        /// </summary>
        public Estado estado
        {
            set
            {
                this._estado = value;
                if (value != null)
                {
                    this._fornecedor.estado_id = value.id;
                    this.listCidades = this.cidadeModel.GetListCidades(value.id);
                }
            }
            get { return this._estado; }
        }
        public Cidade cidade
        {
            set
            {
                this._cidade = value;
                if (value != null)
                {
                    this._fornecedor.cidade_id = value.id;
                }
            }
            get { return this._cidade; }
        }

        /// <summary>
        /// Replacing the supplier raises a change notice for fornecedor only. The selected estado,
        /// cidade and listCidades stay as they were, and SetFornecedor sets them again afterwards.
        /// </summary>
        public Fornecedor fornecedor
        {
            get { return this._fornecedor; }
            set { this._fornecedor = value; 
                this.CONTROLLER_PropriedadeAlterada(this, "fornecedor"); }
        }

        public List<Fornecedor> listFornecedores { get; set; }

        /// <summary>
        /// The getter reloads the image from url_foto through FileHelper on every read instead of
        /// returning _imagemFornecedor. With no supplier it returns an empty BitmapImage.
        /// </summary>
        public BitmapImage imagemFornecedor
        {
            get {
                if (this._fornecedor != null)
                    return FileHelper.GetImagem(this._fornecedor.url_foto);
                else
                    return new BitmapImage();
            }

            // Assumes a supplier exists; the path stored is the file path the image was loaded
            // from (its UriSource, else its BaseUri).
            set {
                this._fornecedor.url_foto = (value.UriSource ?? value.BaseUri).LocalPath;
                this._imagemFornecedor = value;

            }
        }

        //
        // member
        //
        public FornecedorModel model = new FornecedorModel();
        public EstadoModel estadoModel = new EstadoModel();
        public CidadeModel cidadeModel = new CidadeModel();
                
        private Fornecedor _fornecedor = new Fornecedor();
        private Estado _estado;
        private Cidade _cidade;
        private BitmapImage _imagemFornecedor;


		public FornecedorController()
		{
            this.listEstados = this.estadoModel.GetListEstados();
            
		}




        #region Métodos internos

        /// <summary>
        /// Both branches make the same call, so the filter reaches BuscaFornecedores as given. A
        /// change notice for listFornecedores follows so that bound lists refresh.
        /// </summary>
        internal void ListFornecedoresRefresh(string pFiltro = null)
        {
            if (pFiltro != null)
			{
				this.listFornecedores = this.model.BuscaFornecedores(pFiltro);
			}
			else
			{
				this.listFornecedores = this.model.BuscaFornecedores(pFiltro);
			}
			base.CONTROLLER_PropriedadeAlterada("listFornecedores");
        }

        /// <summary>
        /// Unlike ListFornecedoresRefresh, a null or empty filter picks BuscaAllFornecedores and
        /// any other text picks BuscaGeralFornecedores. No change notice is raised.
        /// </summary>
        internal List<Fornecedor> GetListFornecedores(string pFiltro = null)
        {
            if (!String.IsNullOrEmpty(pFiltro))
            {
                this.listFornecedores = this.model.BuscaGeralFornecedores(pFiltro);
            }
            else
            {
                this.listFornecedores = this.model.BuscaAllFornecedores();
            }
            return this.listFornecedores;
        }

        internal List<Estado> GetListEstados()
        {
            return this.estadoModel.GetListEstados();
        }

        internal List<Cidade> GetListCidades(long pEstadoId)
        {
            return this.cidadeModel.GetListCidades(pEstadoId);
        }




        /// <summary>
        /// The model deletes the supplier held in its objeto field. The item is removed from
        /// listFornecedores only when Deletar returns true, and any exception is shown in a message
        /// box.
        /// </summary>
        public void DeleteFornecedor(Fornecedor pFornecedor)
        {
            try
            {
                this.model.objeto = pFornecedor;
                if (this.model.Deletar())
                {
                    this.listFornecedores.Remove(pFornecedor);
                }
            }
            catch (Exception e)
            {
                    MessageBox.Show("Não foi possível deletar fornecedor. Motivo: " + e.Message);
            }
        }




        

        internal long GetProximoCodigo()
        {
            return this.model.GetProximoCodigo();
        }


        /// <summary>
        /// Starts a blank supplier that takes the next code from the model. An
        /// ArgumentNullException thrown by the change notice is swallowed.
        /// </summary>
        internal void Novo()
        {
            this.fornecedor = new Fornecedor();
            this.fornecedor.codigo = this.model.GetProximoCodigo();
            try
            {
                this.CONTROLLER_PropriedadeAlterada("");
            }
            catch (ArgumentNullException e)
            {
                ;
            }
        }

        internal bool Salva()
        {
            return this.model.MODEL_Salva<Fornecedor>(this.fornecedor);
        }

        internal void Delete()
        {
            if (this.fornecedor != null)
            {
                this.model.MODEL_Deleta<Fornecedor>(this.fornecedor);
            }
        }



        /// <summary>
        /// Order matters here. The supplier is set first, so the estado setter writes its id onto
        /// this supplier and loads that state's cities. The screen is notified next, and only then
        /// is the city set, once listCidades already holds the right cities. A null argument starts
        /// a new supplier through Novo.
        /// </summary>
        internal void SetFornecedor(Fornecedor pFornecedor)
        {
            if (pFornecedor != null)
            {
                this.fornecedor = pFornecedor;
                this.estado = this.estadoModel.MODEL_Get<Estado>("id=" + pFornecedor.estado_id);
                this.CONTROLLER_PropriedadeAlterada("");
                this.cidade = this.cidadeModel.MODEL_Get<Cidade>("id=" + pFornecedor.cidade_id);
            
            }
            else
            {
                this.Novo();
            }
        }

        /// <summary>
        /// Sets only the stored path; unlike the imagemFornecedor setter, it keeps no image object.
        /// </summary>
        internal void SetCaminhoImagem(string caminho)
        {
            if (this.fornecedor != null)
            {
                this.fornecedor.url_foto = caminho;
            }
            
        }

        /// <summary>
        /// Returns an empty string when no supplier is loaded.
        /// </summary>
        internal String GetTipoPessoa()
        {
            if (this.fornecedor != null)
            {
                return this.fornecedor.tipo;
            }
            else
            {
                return "";
            }
        }

        #endregion





        /// <summary>
        /// Reloads the cities for the selected state, notifies the view and marks changes as
        /// committed. With no state selected, the NullReferenceException from estado.id is
        /// swallowed and listCidades is left unchanged.
        /// </summary>
        internal void ListCidadesRefresh()
        {
            try
            {
                this.listCidades = this.cidadeModel.GetListCidades(this.estado.id);
                this.CONTROLLER_PropriedadeAlterada("");
                this.CONTROLLER_SetAlteracaoCommitada();
            }
            catch (NullReferenceException e)
            {
                ;
            }

        }
    }
}
