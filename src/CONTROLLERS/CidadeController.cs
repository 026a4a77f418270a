/*
 * Supplies the city registration screen with data: state and city lists come through the shared
 * EstadoModel and CidadeModel instances, and a state's city list is saved through CidadeModel.
 * Read failures are shown to the user and turned into a null result, while save failures pass up
 * to the caller.
 */
using System;
using System.Collections.Generic;
using Core.HELPERS;
using Core.MVC;
using Main.MODELS._Auxiliares;
using Main.OBJETOS;

namespace Main.CONTROLLERS
{
    class CidadeController
    {
        public EstadoModel estadoModel = new EstadoModel();
        public CidadeModel cidadeModel = new CidadeModel();

        public List<Estado> GetListEstados()
        {
            try
            {
                return estadoModel.GetList<Estado>("testados", 0);
            }
            catch (Exception ex)
            {
                Mensagem.Falha("Não foi possível buscar lista de estados", ex, false);
                // A null return means the failure was already reported, so a caller that binds
                // this result ends up with an empty source.
                return null;
            }
        }

        public List<Cidade> GetListCidades(long pEstadoId)
        {
            try
            {
                return cidadeModel.GetList<Cidade>("tcidades", pEstadoId);
            }
            catch (Exception ex)
            {
                Mensagem.Falha("Não foi possível buscar lista de cidades", ex, false);
                return null;
            }
        }

        public void SalvaCidades(List<Cidade> pListCidade, long pEstadoId )
        {

            // The second argument is built as text, so state 26 gives " estado_id=26;".
            cidadeModel.Salvar(pListCidade, " estado_id=" + pEstadoId + ";"  );

        }
    }
}
