/*
 * Connects the user screens to UsuarioModel for saving, searching and deleting users and for the
 * next user code. Every search stores its result in listUsuario, which the string overload also
 * returns.
 */
using Core.MVC;
using Main.MODELS._Auxiliares;
using Main.OBJETOS;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Main.CONTROLLERS
{
    class UsuarioController : CONTROLLER
    {
        #region PROPRIEDADES
        public UsuarioModel model = new UsuarioModel();
        public List<Usuario> listUsuario;
        public Usuario usuario = new Usuario();
        public int indexList;

        #endregion

        #region Métodos
        /// <summary>
        /// Any error is handed to CONTROLLER_TrataException and reported as false instead of being
        /// thrown.
        /// </summary>
        public bool SalvaUsuario(Usuario pUsuario)
        {
            try
            {
                this.model.MODEL_Salva<Usuario>(pUsuario);
                return true;
            }
            catch (Exception e)
            {
                this.CONTROLLER_TrataException(e);
                return false;
            }
        }

        internal void GetListUsuarios(Usuario pFiltroUsuario = null)
        {
            //   checa se tem algo no filtro da grid
            if (pFiltroUsuario != null)
                listUsuario = model.BuscaUsuarios(pFiltroUsuario);
            else
                listUsuario = model.BuscaUsuarios(pFiltroUsuario);
        }

        internal System.Collections.IEnumerable GetListUsuarios(string pFiltroGeral = null)
        {
            // A null or empty filter lists every user; any other text runs the general search.
            if (!String.IsNullOrEmpty(pFiltroGeral))
            {
                listUsuario = model.BuscaGeralUsuarios(pFiltroGeral);
            }
            else
            {
                listUsuario = model.BuscaAllUsuarios();
            }
            return listUsuario;
        }

        public void DeleteUsuario(Usuario pUsuario)
        {
            try
            {
                // The model deletes the user held in its usuario field, so that field is set just
                // before Deletar. A failure is shown in a message box and not rethrown.
                this.model.usuario = pUsuario;
                this.model.Deletar();
            }
            catch (Exception e)
            {
                MessageBox.Show("Não foi possível deletar usuario. Motivo: " + e.Message);
            }
        }
        #endregion

        internal long GetProximoCodigo()
        {
            return model.GetProximoCodigo();
        }
    }
}
