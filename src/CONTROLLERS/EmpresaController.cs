/*
 * Wraps an EmpresaModel to save, list and delete company records, and keeps the last fetched list
 * in listEmpresa. A failed save goes to the base class exception handler and returns false, while
 * a failed delete is shown in a message box.
 */
using Core.MVC;
using Main.MODELS;
using Main.MODELS._Auxiliares;
using Main.OBJETOS;
using System;
using System.Collections.Generic;
using System.Windows;
using Core.HELPERS;

namespace Main.CONTROLLERS
{
    public class EmpresaController : CONTROLLER
    {
        //
        // member

        //
        public EmpresaModel model = new EmpresaModel();
        public Empresa empresa = new Empresa();
        public List<Empresa> listEmpresa;
        public int indexList;


        //
        // method
        public bool SalvaEmpresa(Empresa pEmpresa)
        {
            try
            {
                this.model.MODEL_Salva<Empresa>(pEmpresa);
                return true;
            }
            catch (Exception e)
            {
                this.CONTROLLER_TrataException(e);
                return false;
            }
        }

        internal List<Empresa> GetListEmpresas(Empresa pFiltroEmpresa = null)
        {
            // Both branches make the same call, so the filter goes to BuscaEmpresas as given, null
            // or not, and the result replaces listEmpresa.
            if (pFiltroEmpresa != null)
            {
                this.listEmpresa = this.model.BuscaEmpresas(pFiltroEmpresa);
            }
            else
            {
                this.listEmpresa = this.model.BuscaEmpresas(pFiltroEmpresa);
            }
            return this.listEmpresa;

        }

        public void DeleteEmpresa(Empresa pEmpresa)
        {
            try
            {
                // The model deletes whatever is in its empresa field, so that field has to be set
                // before Deletar is called.
                this.model.empresa = pEmpresa;
                this.model.Deletar();
            }
            catch (Exception e)
            {
                MessageBox.Show("Não foi possível deletar empresa. Motivo: " + e.Message);
            }
        }




    }
}
