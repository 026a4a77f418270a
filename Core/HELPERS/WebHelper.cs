using System;
using System.Net;
using System.Net.Sockets;

namespace Core.HELPERS
{
    /// <summary>
    /// Consultas à rede.
    /// </summary>
    public static class WebHelper
    {
        /// <summary>Servidor de hora (nome, nunca IP fixo).</summary>
        private const string SERVIDOR_NTP = "pool.ntp.org";
        private const int PORTA_NTP = 123;
        private const int TEMPO_LIMITE_MS = 3000;

        /// <summary>
        /// Hora atual (UTC) dada por um servidor NTP. Lança exceção se o servidor não responder
        /// (sem rede, tempo esgotado); quem chama trata.
        /// </summary>
        public static DateTime GetNetworkTime()
        {
            byte[] dados = new byte[48];
            dados[0] = 0x1B; // LI = 0, versão 3, modo 3 (cliente)

            IPAddress[] enderecos = Dns.GetHostAddresses(SERVIDOR_NTP);
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.ReceiveTimeout = TEMPO_LIMITE_MS;
                socket.SendTimeout = TEMPO_LIMITE_MS;
                socket.Connect(new IPEndPoint(Array.Find(enderecos, e => e.AddressFamily == AddressFamily.InterNetwork)
                                              ?? throw new SocketException((int)SocketError.HostNotFound), PORTA_NTP));
                socket.Send(dados);
                if (socket.Receive(dados) < 48)
                    throw new InvalidOperationException("Resposta NTP incompleta.");
            }

            // Transmit Timestamp: segundos (bytes 40-43) e fração (44-47) desde 1900, big-endian.
            ulong segundos = (ulong)dados[40] << 24 | (ulong)dados[41] << 16 | (ulong)dados[42] << 8 | dados[43];
            ulong fracao = (ulong)dados[44] << 24 | (ulong)dados[45] << 16 | (ulong)dados[46] << 8 | dados[47];
            ulong milissegundos = segundos * 1000 + fracao * 1000 / 0x100000000UL;

            // Com o bit alto zerado a contagem já virou a era seguinte (a partir de 7/2/2036).
            DateTime inicioEra = (segundos & 0x80000000UL) != 0
                ? new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)
                : new DateTime(2036, 2, 7, 6, 28, 16, DateTimeKind.Utc);
            return inicioEra.AddMilliseconds(milissegundos);
        }
    }
}
