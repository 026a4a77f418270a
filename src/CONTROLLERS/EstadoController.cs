/*
 * Thin controller over the state model: it reads the list from the "testados" table, saves a whole
 * list through the model, and deletes one state and then shows the delete-success message.
 */
using Core.MVC;
using System.Collections.Generic;
using Main.OBJETOS;
using Core.HELPERS;

namespace Main.CONTROLLERS
{
    class EstadoController : CONTROLLER
    {
        public Main.MODELS._Auxiliares.EstadoModel estadoModel = new Main.MODELS._Auxiliares.EstadoModel();

        public List<Estado> GetListEstados()
        {
            return estadoModel.GetList<Estado>("testados");
        }

        public void SalvaEstados(List<Estado> pListEstado,long pEstadoId = 0)
        {
            estadoModel.Salvar(pListEstado, " 1=1 ");
        }

        public bool Deleta(Estado pEstado)
        {
            // The method returns true whenever MODEL_Deleta returns without throwing; an exception
            // skips the message and reaches the caller.
            estadoModel.MODEL_Deleta<Estado>(pEstado);
            Mensagem.DeleteSucesso("Estado");
            return true;
        }
    }
}
