using System;

namespace Hadron
{
	/// <summary>
	/// Classe com campos comuns a CPUs que possui espelhamento da memória
	/// </summary>
	public static class RedundantMemoryCommon
	{
		/// <summary>
		/// Valor limite dobytes do espelho de eventos da CPU
		/// </summary>
		public const decimal DefaultTByteMaximumRedundancy = 0.00006327M;

		/// <summary>
		/// Identifcador do doublepoint que controla a fila de eventos da CPU
		/// </summary>
		public const long EventsQueueId = 2147483675;

		/// <summary>
		/// Nome do subelemento que informa o tamanho da fila de eventos da CPU
		/// </summary>
		public const string EventsQueueSizeSubelementName = "EventsQueueSize";

		/// <summary>
		/// Nome do subelemento que informa a quantidade de elementos da fila de eventos da CPU
		/// </summary>
		public const string EventsQueueCountSubelementName = "EventsQueueCount";

		/// <summary>
		/// Overhead máximan de uma variável espelhada.
		/// Um status para a variável de 2 bytes, um bit por módulo espelho do tipo CPU + Virtual Device
		/// e três bits por módulo espelho do tipo IO/Comm/CpuModule+Mod
		/// </summary>
		public const Int32 DefaultOffsetMaximumRedundancyOverhead = 14;

		/// <summary>
		/// Maior tamanho possível de ser acessado por uma variável que está sendo utilizada com espelhamento
		/// </summary>
		public const Int32 DefaultRedundancyVariableMaximumSize = 786432;

		/// <summary>
		/// Padrão de declaração da variável temporária da CPU.
		/// </summary>
		public const string TemporaryVariableDeclaration = "VAR_TEMP";
	}
}
