/*
 * Plain data records that link a professional to a client and carry a numeric ativo flag; the
 * derived type adds the client's nome.
 */
using Core.HELPERS;
using Core.INTERFACES;
using Core.OBJETOS;
using Core.UTIL;

namespace Main.OBJETOS
{
    public class CarteiraClientes
    {
        public long id { get; set; }
        public long profissional_id { get; set; }
        public long cliente_id { get; set; }

        public long ativo { get; set; }
      
    }

    public class Cliente_CarteiraClientes : CarteiraClientes
    {
        public string nome { get; set; }


    }
}
