using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Core.UTIL
{
    /// <summary>
    /// Log em arquivo e medição de tempos. O arquivo "{nome}{aaaa-MM-dd}.log" fica na pasta da
    /// seção Log e só é gravado quando Log.Ativo.
    /// </summary>
    public class DebugHelper
    {
        private readonly string nome;
        private readonly string codDebug;
        private readonly Stopwatch cronometro = Stopwatch.StartNew();
        private readonly List<(string evento, TimeSpan inicio, TimeSpan? fim)> eventos = new List<(string, TimeSpan, TimeSpan?)>();

        /// <param name="pNome">Prefixo do arquivo de log, por exemplo "Erro_Aplicacao_".</param>
        /// <param name="CodDebug">Código que identifica as linhas desta medição.</param>
        public DebugHelper(string pNome = null, string CodDebug = null)
        {
            nome = pNome ?? CodDebug ?? "Debug_";
            codDebug = CodDebug ?? pNome ?? "";
        }

        /// <summary>
        /// Acrescenta uma linha com data e hora ao arquivo de log.
        /// </summary>
        public void Log(string pMensagem)
        {
            var linha = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{codDebug}] {pMensagem}";
            Trace.WriteLine(linha);
            var config = new Core.AppConfig.Log();
            if (!config.Ativo)
                return;
            try
            {
                Directory.CreateDirectory(config.Diretorio);
                var arquivo = Path.Combine(config.Diretorio, nome + DateTime.Today.ToString("yyyy-MM-dd") + ".log");
                File.AppendAllText(arquivo, linha + Environment.NewLine);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                Trace.WriteLine("Não foi possível gravar o log: " + ex.Message);
            }
        }

        /// <summary>
        /// Sem evento: zera o cronômetro. pInicia: começa a medir pEvento; senão encerra pEvento
        /// (ou registra o tempo desde a marca anterior, se pEvento não foi iniciado).
        /// </summary>
        public void TempoEvento(string pEvento = null, bool pInicia = false)
        {
            var agora = cronometro.Elapsed;
            if (pEvento == null)
            {
                eventos.Clear();
                cronometro.Restart();
                return;
            }
            var aberto = eventos.FindLastIndex(x => x.evento == pEvento && x.fim == null);
            if (!pInicia && aberto >= 0)
            {
                eventos[aberto] = (pEvento, eventos[aberto].inicio, agora);
                return;
            }
            var ultimaMarca = eventos.Count == 0 ? TimeSpan.Zero : eventos.Max(x => x.fim ?? x.inicio);
            eventos.Add(pInicia ? (pEvento, agora, (TimeSpan?)null) : (pEvento, ultimaMarca, agora));
        }

        /// <summary>
        /// Grava no log a duração de cada evento medido (os ainda abertos até agora) e o total, e
        /// recomeça a medição.
        /// </summary>
        public void ExibirDebugs()
        {
            var agora = cronometro.Elapsed;
            foreach (var (evento, inicio, fim) in eventos)
                Log($"{evento}: {((fim ?? agora) - inicio).TotalMilliseconds:0} ms");
            Log($"Total: {agora.TotalMilliseconds:0} ms");
            TempoEvento();
        }
    }
}
