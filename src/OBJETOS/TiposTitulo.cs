/*
 * Value and description pairs for title types; GetTipos builds the fixed choices.
 */
using System.Collections.Generic;

namespace Main.OBJETOS
{
    public class TiposTitulo
    {
        public string valor { get; set; }
        public string descricao { get; set; }


        public static List<TiposTitulo> GetTipos()
        {
            // A new list is created on every call, holding two entries: "CP" (Contas a Pagar) and
            // "CR" (Contas a Receber).
            List<TiposTitulo> tipos = new List<TiposTitulo>()
            {
                new TiposTitulo(){valor="CP",descricao="Contas a Pagar"},
                new TiposTitulo(){valor="CR",descricao="Contas a Receber"}

            };

            return tipos;
        }
    }
}
