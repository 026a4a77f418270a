/*
 * Extends a comanda item with object references, editable values and change notification for
 * binding, and also defines a payment-history record. Setting profissional, servico or obj_Pacote
 * copies that object's id into the matching foreign key. The price and commission properties
 * recompute the commission from the service's rate. A DateTime.MinValue in data_movimento means no
 * date: the getters show DateTime.Now in its place, and itemPacoteUsado treats it as unused. Two
 * copy methods produce plain ItensComanda objects with different sets of fields.
 */
using System;
using System.ComponentModel;


namespace Main.OBJETOS
{
    #region "ITENSCOMANDA"

    public class AuxItensComanda : ItensComanda, INotifyPropertyChanged
    {
        private Profissional _profissional;
        private Servico _servico;
        private Pacote _pacote;

        /// <summary>
        /// Copies id and data_movimento but not comanda_id or pacote_id, so the copy keeps the
        /// record's identity and movement date.
        /// </summary>
        public ItensComanda GetItemComanda()
        {
            return new ItensComanda
            {
                id = this.id,
                data_movimento = this.data_movimento,
                descricao = this.descricao,
                horario_id = this.horario_id,
                profissional_id = this.profissional_id,
                servico_id = this.servico_id,
                valor_unitario = this.valor_unitario,
                valor_comissao = this.valor_comissao
            };
        }                
        public Comanda comanda { get; set; }
        public Cliente cliente { get; set; }
        #region ".OBJETOS"
        /// <summary>
        /// Assigning null leaves profissional_id at its previous value; only a non-null value
        /// overwrites the id.
        /// </summary>
        public Profissional profissional
        {
            get
            {
                return _profissional;
            }
            set
            {
                this._profissional = value;
                if (_profissional != null)
                    profissional_id = _profissional.id;

                OnPropertyChanged("profissional");
            }
        }

        public Servico servico
        {
            get
            {
                return _servico;
            }
            // Fills price and commission from the service only while the price is still 0, so a
            // price entered before the service is chosen is kept. Example: valor 50 and
            // taxa_comissao 10 give a price of 50 and a commission of 50 * 10 / 100 = 5.
            // ItensComanda_PropertyChanged reacts to the "pagamento" notification raised here.
            set
            {
                _servico = value;
                if (_servico != null)
                    servico_id = _servico.id;
                if (_servico != null && this._valor == 0)
                {
                    _valor = _servico.valor;
                    _valor_comissao = _servico.valor * (_servico.taxa_comissao / 100);
                }
                OnPropertyChanged("pagamento");
            }
        }

        public Pacote obj_Pacote
        {
            get
            {
                return _pacote;
            }
            set
            {
                this._pacote = value;
                if (_pacote != null)
                    pacote_id = _pacote.id;
            }
        }
        #endregion

        public int qtde_servicos { get; set; }


        public float _valor_comissao
        {
            get
            {
                return this.valor_comissao;
            }
            // When a service is set, an explicit commission of 0 is replaced by the price times
            // the service rate.
            set
            {
                this.valor_comissao = value;

                if (this.servico != null && this.valor_comissao == 0)
                {
                    
                    valor_comissao =  this.valor_unitario * (servico.taxa_comissao / 100);
                }
                OnPropertyChanged("valor_comissao");
            }
        }

        public float _valor
        {
            get
            {
                return valor_unitario;
            }
            // Whenever a service is set, each price change overwrites the commission and discards
            // any value entered through _valor_comissao.
            set
            {
                this.valor_unitario = value;
                if (servico != null)
                {
                    valor_comissao = this.valor_unitario * (servico.taxa_comissao / 100);
                }
                OnPropertyChanged("valor_unitario");
            }
        }

        /// <summary>
        /// Reading true means data_movimento holds a real date. Setting true stamps the current
        /// time, and setting false resets it to DateTime.MinValue.
        /// </summary>
        public bool itemPacoteUsado
        {
            get
            {
                if (this.data_movimento != DateTime.MinValue)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                if (value == true)
                {
                    this.data_movimento = DateTime.Now;
                }
                else
                {
                    this.data_movimento = DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// When no date is stored, the getter shows the current time without saving it, so
        /// data_movimento stays MinValue until a value is set.
        /// </summary>
        public DateTime _dataMovimento
        {
            get
            {
                if (DateTime.MinValue == this.data_movimento)
                {
                    return DateTime.Now;
                }
                else
                {
                    return this.data_movimento;
                }
            }
            set
            {
                this.data_movimento = value;
            }
        }        
        public bool selecionado { get; set; }

        /// <summary>
        /// servico and profissional must not be null, because their ids are read directly. Unlike
        /// GetItemComanda, this copy leaves id and data_movimento unset.
        /// </summary>
        public ItensComanda GetParente()
        {
            return new ItensComanda()
            {
                comanda_id = this.comanda_id,
                servico_id = this.servico.id,
                profissional_id = this.profissional.id,
                valor_unitario = this.valor_unitario,
                valor_comissao = this.valor_comissao,
                descricao = this.descricao,
                horario_id = this.horario_id,
                pacote_id = this.pacote_id
            };
        }

        #region IMPLEMENTA NOTIFY PROPERTY CHANGED

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// On a "pagamento" change with a service set, recomputes the commission from the current
        /// price and the service rate. sender must be an AuxItensComanda for the cast to yield an
        /// object.
        /// </summary>
        public static void ItensComanda_PropertyChanged(object sender,
                                   System.ComponentModel.PropertyChangedEventArgs e)
        {
            var itensComanda = sender as AuxItensComanda;
            if (e.PropertyName == "pagamento" && itensComanda.servico != null)
            {
                itensComanda.valor_comissao = itensComanda.valor_unitario * (itensComanda.servico.taxa_comissao / 100);
            }
        }
        #endregion
    }

    #endregion
    /// <summary>
    /// Records one payment movement of a comanda; an unset data_movimento reads as the current
    /// time.
    /// </summary>
    public class HistPagamentoComanda
    {
        DateTime _data_movimento;
        public long id { get; set; }
        public long sequencia { get; set; }
        public string descricao { get; set; }        
        public long comanda_id { get; set; }
        public double vlr_movimento { get; set; }

        public DateTime data_movimento
        {
            get
            {
                if (this._data_movimento != DateTime.MinValue)
                {
                    return this._data_movimento;
                }
                else
                {
                    return DateTime.Now;
                }
            }
            set { this._data_movimento = value; }
        }
    }
}
