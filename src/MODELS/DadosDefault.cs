/*
 * Seeds the fixed reference data the program needs: parameters, cash accounts, a generic client,
 * cash movement types and three starting users. Constructing the class does all of the seeding, in
 * the order parameters, accounts, clients, movement types, users. Each step sets the model's
 * current table, looks up every entry and inserts only the ones the lookup does not find. Running
 * it again therefore leaves rows that already exist as they are, including values edited later.
 * The parameter and movement-type lookups test `id == 0`, while clients and users go through the
 * shared `Atualiza<T>` helper, which tests for null.
 */
using System.Collections.Generic;
using Main.MODELS._Financeiro;
using Main.OBJETOS;

namespace Main.MODELS
{
  public class DadosDefault : Core.MVC.MODEL
  {
    /// <summary>
    /// Only `AtualizaParametros` uses this constant; the other seeding methods pass their table
    /// names as literals.
    /// </summary>
    private const string TABELA = "tparametros";

    /// <summary>
    /// All seeding runs inside the constructor, so every `new DadosDefault()` queries each table
    /// and inserts whatever is missing.
    /// </summary>
    public DadosDefault()
    {
      AtualizaParametros();
      AtualizaContas();
      AtualizaClientes();
      AtualizaTiposMovimentos();
      AtualizaUsuarios();
    }

    public void AtualizaParametros()
    {
      // Several parameter values are codes of rows seeded below. "0006" has value "8", the
      // movement type "Receita Comanda". "0009" has value "1", the account "Caixa". "0011" has
      // value "1", the client "Cliente Generico". A change to one of these lists must keep the
      // values pointing at existing codes.
      var lista = new List<Parametro>
      {
        new Parametro(1, "SIS", "0001", "Pasta de Imagens", "Pasta padrao para armazenamento de imagens do sistema.", @"C:/TMP/", "U"),
        new Parametro(3, "AGE", "0002", "Fim do horarioAgenda de trabalho", "Hora de final para marcar agendamentos", @"18:00", "T"),
        new Parametro(4, "AGE", "0003", "Intervalo de min da agenda", "Quantos minutos dura o menor atendimento?", @"00:30", "T"),
        new Parametro(5, "AGE", "0004", "Data inicio da semana", "Dia em que a empresa inicia as atividades sendo: 1-dom 2-seg 3-ter 4-qua 5-qui 6-sex 7-sab", @"2", "N"),
        new Parametro(6, "AGE", "0005", "Data fim da semana", "Dia da semana em que a empresa finaliza as atividades sendo: 1-dom 2-seg 3-ter 4-qua 5-qui 6-sex 7-sab", @"2", "N"),
        new Parametro(7, "FIN", "0006", "Tipo Movimento Comanda", "Código do valor_unitario de Movimento do Caixa para as Comandas", "8", "N"),
        new Parametro(8, "FIN", "0007", "Tipo Movimento Vale ao Profissional", "Código do valor_unitario de Movimento para Vale ao profissional", "3", "N"),
        new Parametro(9, "FIN", "0008", "Tipo Movimento Abertura Caixa", "Código do valor_unitario de Movimento do Caixa para Abertura de Caixa", "1", "N"),
        new Parametro(10, "FIN", "0009", "Conta Caixa", "Conta que representa o caixa da empresa", "1", "N"),
        new Parametro(11, "FIN", "0010", "Conta Sangria", "Conta para sangria do caixa", "3", "N"),
        new Parametro(2, "COM", "0011", "Cliente Generico", "Cliente que representa uma venda sem cliente", "1", "N"),
        new Parametro(12, "FIN", "0012", "Tipo Movimento Transferecia", "Código do valor_unitario de Movimento do Caixa para Transferencia entre Contas", "10", "N"),
        new Parametro(13, "FIN", "0013", "Tipo Movimento Sangria", "Código do valor_unitario de Movimento para Sangrias do Caixa", "2", "N"),
        new Parametro(14, "AGE", "0014", "Inicio do horarioAgenda de trabalho", "Hora de inicial para marcar agendamentos", @"6:00", "T")
      };

      // The table is set before the loop so that the lookups and inserts that follow work on
      // `tparametros`.
      MODEL_SetTabela(TABELA);
      foreach (var parametro in lista)
      {
        // `codigo` is a string here, so it is quoted in the filter; a lookup that finds nothing
        // comes back with `id == 0`.
        var existente = MODEL_Get<Parametro>("codigo = '" + parametro.codigo + "'");
        if (existente.id == 0)
        {
          MODEL_SalvaSemConfirmacao<Parametro>(parametro);
        }
      }
    }

    public void AtualizaTiposMovimentos()
    {
      var lista = new List<TipoMovimento>
      {
          new TipoMovimento(1, 001, "Deposito Inicial", "C", 1, 1),
          new TipoMovimento(2, 002, "Sangria", "D", 1, 1),
          new TipoMovimento(3, 003, "Vale ao Profissional", "D", 1, 0),
          new TipoMovimento(4, 004, "Reembolso ao Cliente", "D", 1, 0),
          new TipoMovimento(5, 005, "Pagamento de Comissão", "D", 1, 0),
          new TipoMovimento(6, 006, "Receita Diversa", "C", 1, 0),
          new TipoMovimento(7, 007, "Despesa Diversa", "D", 1, 0),
          new TipoMovimento(8, 008, "Receita Comanda", "C", 1, 0),
          new TipoMovimento(9, 009, "Pagamento Comissão", "D", 1, 0),
          new TipoMovimento(10, 010, "Transferencia", "D", 1, 1),
      };

      MODEL_SetTabela("ttipos_mvto_caixa");
      foreach (var tipo in lista)
      {
        // Movement-type codes are numeric, so the filter compares them unquoted; the same holds
        // for accounts below.
        var existente = MODEL_Get<TipoMovimento>("codigo = " + tipo.codigo);
        if (existente.id == 0)
        {
          MODEL_SalvaSemConfirmacao<TipoMovimento>(tipo);
        }
      }
    }

    public void AtualizaContas()
    {
      var lista = new List<Conta>
      {
        new Conta(2, 2, "Banco", "Banco"),
        new Conta(3, 3, "Cofre", "Cofre"),
        new Conta(1, 1, "Caixa", "Caixa")
      };

      MODEL_SetTabela("tcontas");
      foreach (var conta in lista)
      {
        var existente = MODEL_Get<Conta>("codigo = " + conta.codigo);
        if (existente.id == 0)
        {
          MODEL_SalvaSemConfirmacao<Conta>(conta);
        }
      }
    }

    public void AtualizaClientes()
    {
      var lista = new List<Cliente>
      {
        new Cliente {id = 1,  codigo = 1, nome = "Cliente Generico", telefone_pri = "111111111"}
      };

      MODEL_SetTabela("tclientes");
      // Clients use the generic helper, so whether one exists is decided by `MODEL_Get<T>(item)`
      // returning null rather than by an id check.
      Atualiza(lista);
    }

    public void AtualizaUsuarios()
    {
      var lista = new List<Usuario>
      {
        new Usuario {id = 1,  codigo = 1, nome = "Administrador", login = "admin", senha = "admin", tp_usuario = 0},
        new Usuario {id = 2,  codigo = 2, nome = "Profissional", login = "profissional", senha = "profissional", tp_usuario = 1},
        new Usuario {id = 3,  codigo = 3, nome = "Caixa", login = "caixa", senha = "caixa", tp_usuario = 2}

      };

      MODEL_SetTabela("tusuarios");
      Atualiza(lista);
    }

    /// <summary>
    /// Looks up each item with `MODEL_Get&lt;T&gt;(item)` and saves it only when that returns null.
    /// The caller must set the table first, because the helper takes none.
    /// </summary>
    internal void Atualiza<T>(List<T> list)
    {
      foreach (T item in list)
      {
        var existente = MODEL_Get<T>(item);
        if (existente == null)
        {
          MODEL_SalvaSemConfirmacao<T>(item);
        }
      }
    }
  }
}
