/*
 * Fetches the first company record for the menu and swallows any read error.
 */
using Core.AppConfig;
using Core.HELPERS;
using Core.MVC;
using System;
using System.Linq;
using Main.MODELS;
using Main.OBJETOS;

namespace Main.CONTROLLERS
{
    public class MenuController : CONTROLLER
    {
        internal Empresa GetEmpresa()
        {
            Main.MODELS._Auxiliares.EmpresaModel empresaModel = new Main.MODELS._Auxiliares.EmpresaModel();
            // A failed query returns this empty Empresa, while a query that succeeds with no rows
            // returns null from FirstOrDefault, so callers can receive either one.
            Empresa empresa = new Empresa();
            
            try
            {
                empresa = empresaModel.BuscaAllEmpresas().FirstOrDefault();
            }
            catch (ModelException)
            {
                
            }
            catch (Exception)
            {
                
            }
            return empresa;
        }
    }
}
