// Substitui o cliente do servidor de licenças (LicenceValidator). Não há servidor de licenças
// aqui: a licença nunca é válida e o pedido de licença trial é sempre recusado, seja qual for a
// chave, configuração ou data.
namespace LicenceValidator
{
    /// <summary>
    /// Situação da licença desta instalação.
    /// </summary>
    public class Licenca
    {
        /// <summary>Tipo que indica instalação sem licença registrada: pode pedir trial.</summary>
        public const int TIPO_SEM_LICENCA = 99;

        public bool isValida { get; internal set; }

        public int tipo { get; internal set; }
    }

    /// <summary>
    /// Consulta e renovação da licença (stand-in sem servidor: sempre inválida).
    /// </summary>
    public class LicenceController
    {
        public LicenceController()
        {
            licenca = new Licenca { tipo = Licenca.TIPO_SEM_LICENCA };
            AtualizaValidade();
        }

        public Licenca licenca { get; private set; }

        /// <summary>
        /// Consulta de novo a validade. Sem servidor de licenças, nenhuma licença é confirmada.
        /// </summary>
        public void AtualizaValidade()
        {
            licenca.isValida = false;
        }

        /// <summary>
        /// Pede uma licença trial. Devolve { "1" ou "0" (registrada ou não), mensagem }; aqui o
        /// pedido é sempre recusado.
        /// </summary>
        public string[] SolicitaTrial()
        {
            return new[] { "0", "Não foi possível registrar a licença trial: o servidor de licenças não está disponível." };
        }
    }
}
