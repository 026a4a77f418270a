/*
 * Saves and fetches titles through TitulosModel's generic MODEL_Salva and MODEL_Get, building each
 * condition as text from a field name and a value. The list query passes its number, installment
 * and date ranges straight to the model.
 */
using System;
using System.Collections.Generic;
using Core.MVC;
using Main.OBJETOS;
using Main.MODELS._Financeiro;

namespace Main.CONTROLLERS._Financeiro
{
    public class TitulosController : CONTROLLER
    {
        TitulosModel model = new TitulosModel();


        internal void SalvaTitulo(Titulo pTitulo)
        {
            model.MODEL_Salva<Titulo>(pTitulo);
        }


        internal Titulo GetTituloBy(string pCampo,string pValor)
        {
            // The field name is inserted as given. The value is wrapped in single quotes with each
            // inner quote doubled, and null becomes an empty string, so ("campo", "a'b") gives
            // campo = 'a''b'.
            return model.MODEL_Get<Titulo>( pCampo + " = " + "'" + (pValor ?? "").Replace("'", "''") + "'");
        }

        internal Titulo GetTituloBy(string pCampo, long pValor)
        {
            // Numbers go in without quotes, for example numero = 42.
            return model.MODEL_Get<Titulo>(pCampo + " = " + pValor);
        }

        internal List<Titulo> GetListTitulos(Int64 numero, Int64 parcela, DateTime dtEmissaoIni, DateTime dtEmissaoFim, DateTime dtVencimentoIni, DateTime dtVencimentofim)
        {

            return model.GetListTitulos(numero, parcela, dtEmissaoIni, dtEmissaoFim, dtVencimentoIni, dtVencimentofim);

        }
    }
}
