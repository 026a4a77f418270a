/*
 * Wraps a Comanda as a subtype that can also carry a Cliente for display. The constructor copies
 * every field of the source except obj_Cliente, and the cliente property is filled separately.
 */
using Core.HELPERS;
namespace Main.OBJETOS
{
    public class Cliente_Comanda : Comanda
    {
        /// <summary>
        /// obj_Cliente is not copied, so it keeps its default here.
        /// </summary>
        public Cliente_Comanda(Comanda comanda)
        {
            this.id = comanda.id;
            this.num_comanda = comanda.num_comanda;
            this.num_pacote = comanda.num_pacote;
            this.cliente_id = comanda.cliente_id;
            this.dt_emis = comanda.dt_emis;
            this.dt_sistema = comanda.dt_sistema;
            this.valor_total = comanda.valor_total;
            this.valor_pago = comanda.valor_pago;
            this.observacao = comanda.observacao;
            this.fechada = comanda.fechada;
            this.caixa_id = comanda.caixa_id;
            

        }

        /// <summary>
        /// This is separate from the inherited obj_Cliente, and the constructor leaves it null.
        /// ConsultaPacoteView reads it when a row is double-clicked.
        /// </summary>
        public Cliente cliente { get; set; }

        /// <summary>
        /// True only when fechada is exactly 1; any other value, including 0, reads as open.
        /// </summary>
        public bool isFechada { get { return this.fechada == 1; } }

        public Comanda GetParente()
        {
            // The helper's result goes through an as-cast, so a result that is not a Comanda comes
            // back as null instead of throwing.
            return ObjetoHelper.GetBase<Comanda>(typeof(Comanda), this) as Comanda;
        }
    }
}
