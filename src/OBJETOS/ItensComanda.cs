/*
 * Represents one line of a comanda: a service or item with quantity, unit price, commission and
 * completion status. Each obj_ setter also copies the object's id into the matching id field, so
 * assigning an object keeps its id in step. Setting an id directly leaves the object reference
 * untouched. The line total is computed on read, and Comanda.SetTotais sums these totals.
 */
using System;

namespace Main.OBJETOS
{
    public class ItensComanda
    {
        public ItensComanda()
        {
            // New lines default to the "Serviços" description until a caller sets another.
            this.descricao = "Serviços";
        }

        public long id { get; set; }
        public long comanda_id { get; set; }
        Comanda _comanda=null;
        public Comanda obj_Comanda
        {
            get
            {
                return _comanda;
            }
            set
            {
                _comanda = value;
                // Assigning null clears the reference but keeps the previous comanda_id, so the id
                // can outlive the object. The same holds for every obj_ setter below.
                if (_comanda != null)
                {
                    this.comanda_id = _comanda.id;
                }
            }
        }
        public long horario_id { get; set; }
        Horario _horario;
        public Horario obj_Horario
        {
            get
            {
                return _horario;
            }
            set
            {
                _horario = value;
                if (_horario != null)
                {
                    this.horario_id = _horario.id;
                }
            }
        }
        public long servico_id { get; set; }
        Servico _servico;
        public Servico obj_Servico
        {
            get
            {
                return _servico;
            }
            set 
            {
                _servico = value;
                if (_servico != null)
                {
                    this.servico_id = _servico.id;
                }
            }
        }
        public long profissional_id { get; set; }
        Profissional _profissional;
        public Profissional obj_Profissional
        {
            get
            {
                return _profissional;
            }
            set
            {
                _profissional = value;
                if (_profissional != null)
                {
                    this.profissional_id = _profissional.id;
                }
            }
        }
        public string descricao { get; set; }
        public float valor_comissao { get; set; }
        public DateTime data_movimento { get; set; }
        public long pacote_id { get; set; }
        Pacote _pacote;
        public Pacote obj_Pacote
        {
            get
            {
                return _pacote;
            }
            set
            {
                _pacote = value;
                if (_pacote != null)
                {
                    this.pacote_id = _pacote.id;
                }
            }
        }
        public long realizado { get; set; }
        public DateTime data_realizacao { get; set; }
        public long item_id { get; set; }
        Item _item;
        public Item obj_Item
        {
            get
            {
                return _item;
            }
            set
            {
                _item = value;
                if (_item != null)
                {
                    this.item_id = _item.id;
                }
            }
        }
        public long quantidade { get; set; }
        public float valor_unitario { get; set; }

        //propriedade somente de leitura
        public float obj_valorTotal
        {
            get
            {
                // A long times a float gives a float, so quantidade 3 and valor_unitario 12.5 give
                // 37.5. Nothing is stored, so changing either field changes the total at once.
                return quantidade * valor_unitario;
            }
        }

        /// <summary>
        /// Marks the line done with realizado 1 and today's date with no time part. Otherwise it
        /// marks it undone with 0 and DateTime.MinValue as the no-date marker.
        /// </summary>
        public void SetItemRealizado(bool pIsRealizado)
        {
            if (pIsRealizado)
            {
                this.realizado = 1;
                this.data_realizacao = DateTime.Today;
            }
            else
            {
                this.realizado = 0;
                this.data_realizacao = DateTime.MinValue;
            }
        }
    }
}
