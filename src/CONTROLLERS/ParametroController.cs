using Core.HELPERS;
using Core.MVC;
using Main.MODELS._Auxiliares;
using Main.OBJETOS;
using System;
using System.Collections;

namespace Main.CONTROLLERS
{
    class ParametroController : CONTROLLER
    {
        public ParametrosModel model = new ParametrosModel();

        /// <summary>
        /// One confirmation covers the whole list; an exception, or a value that does not fit its
        /// type (Parametro.IsValido), stops at that parameter, leaving earlier ones saved.
        /// </summary>
        internal void Salva(IEnumerable pLista)
        {
            try
            {
                if (Mensagem.ConfirmaSalvar() == false)
                    return;

                foreach (Parametro parametro in pLista)
                {
                    // The answer is copied from GetResposta into resposta before saving, so the
                    // stored field matches the edited value.
                    parametro.resposta = parametro.GetResposta();
                    if (!parametro.IsValido())
                        throw new ParametroException("Parâmetro " + parametro.codigo + ": valor inválido para o tipo " + parametro.tipo_resposta + ".");
                    model.MODEL_SalvaSemConfirmacao<Parametro>(parametro);
                }
                Mensagem.SalvarSucesso();
            }
            catch (Exception e)
            {
                Mensagem.SalvarFalha(e, "");
            }
        }
    }
}
