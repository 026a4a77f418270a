/*
 * One service line in a package: which service, how many, and at what value. Assigning obj_Pacote
 * or obj_Servico copies that object's id into pacote_id or servico_id, and assigning null keeps
 * the old id.
 */
using Core.MVC;

namespace Main.OBJETOS
{
    public class ItemPacote
    {
        public long id { get; set; }
        public long pacote_id { get; set; }
        public long servico_id { get; set; }
        public long quantidade { get; set; }
        public float valor { get; set; }

        // associação

        private Pacote _pacote;

        public Pacote obj_Pacote
        {
            get { return _pacote; }
            set { _pacote = value;
            if (_pacote != null)
            {
                pacote_id = _pacote.id;
            }
            }
        }

        private Servico _servico;

        public Servico obj_Servico
        {
            get { return _servico; }
            set { _servico = value;
            if (_servico != null)
            {
                servico_id = _servico.id;
            }
            }
        }
    }
}
