/*
 * Holds the service settings as one object: provider and consumer queue lists plus SMEV, Quartz,
 * WCF, mail and log-job sections, each preset to an empty instance. Create walks an XML section,
 * turning Provider children of Providers and Consumer children of Consumers into QueueConfig
 * records that it appends to the two lists.
 */
#pragma warning disable 1591
using Newtonsoft.Json.Converters;
using Smev.Server.Quartz;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;
using VCLib.Smev;
using VCLib.Smev.Services;

namespace Smev.Server
{
	/// <summary>
	///     Функция `Create` считывает XML секцию с провайдерами и потребителями.
	///     <para>На выходе он формирует все пробразуя их в более удобную структуру.</para>
	/// </summary>
	[Newtonsoft.Json.JsonObject]
	public class Configuration
	{
		[Newtonsoft.Json.JsonProperty]
		public List<QueueConfig> ProvidersList { get; set; } = new List<QueueConfig>();

		[Newtonsoft.Json.JsonProperty]
		public List<QueueConfig> ConsumersList { get; set; } = new List<QueueConfig>();
		public SmevConfig SmevConfig { get; set; } = new SmevConfig();
		public JobMetadata JobsConfig { get; set; } = new JobMetadata();
        /// <summary>
        /// The global:: prefix is needed because inside Smev.Server the name Quartz would resolve
        /// to the Smev.Server.Quartz namespace instead of the Quartz library.
        /// </summary>
        public global::Quartz.QuartzOptions Quartz { get; set; } = new global::Quartz.QuartzOptions();

		public WcfSetting WcfSetting { get; set; } = new WcfSetting();

		public SmtpSettings MailSettings { get; set; } = new SmtpSettings();

		public LogJobSetting LogJobSetting { get; set; } = new LogJobSetting();

		public Configuration() { }

		/// <summary>Парсинг пути в коллекцию QueueConfig </summary>
		/// <param name="parent"></param>
		/// <param name="configContext"></param>
		/// <param name="section">
		///     Нода с которой считываем
		///     <example>smev</example>
		/// </param>
		/// <returns></returns>
		public object Create(object parent, object configContext, XmlNode section)
		{
			// A bare name in SelectSingleNode matches only a direct child of section; when
			// Providers is absent the provider list is left unchanged.
			var provsNode = section.SelectSingleNode("Providers");
			if (provsNode != null)
			{
				foreach (XmlNode provNode in provsNode.ChildNodes)
				{
					// This is an exact, case-sensitive match, so comment nodes, whitespace and an
					// element spelled provider are all skipped.
					if (!"Provider".Equals(provNode.Name))
						continue;

					var cfg = new QueueConfig();
                    // A missing attribute gives null through ?., so a Provider carrying only Name
                    // gets null in every other plain field.
                    cfg.Name = provNode.Attributes["Name"]?.Value;
					cfg.RequestRoot = provNode.Attributes["RequestRoot"]?.Value;
					cfg.ResponseRoot = provNode.Attributes["ResponseRoot"]?.Value;
					cfg.NamespaceURI = provNode.Attributes["NamespaceURI"]?.Value;
					cfg.TimeOut = provNode.Attributes["TimeOut"]?.Value;
					cfg.OutputPath = provNode.Attributes["OutputPath"]?.Value;
					cfg.ReplyTemplate = provNode.Attributes["ReplyTemplate"]?.Value;
					cfg.MessageStatePath = provNode.Attributes["MessageStatePath"]?.Value;

					// The fallbacks Request_ and 3.1.1 apply only when the attribute is absent; an
					// attribute present with an empty value stays an empty string.
					if (provNode.Attributes["FilePrefix"] == null)
					{
						cfg.FilePrefix = "Request_";
					}
					else
					{
						cfg.FilePrefix = provNode.Attributes["FilePrefix"].Value;
					}

					if (provNode.Attributes["Version"] == null)
					{
						cfg.Version = "3.1.1";
					}
					else
					{
						cfg.Version = provNode.Attributes["Version"].Value;
					}

					ProvidersList.Add(cfg); //Добавляем запись в коллекцию
				}
			}

			// Consumers are read the same way as providers, except that MessageStatePath is not
			// read, so consumer entries leave it unset.
			var queuesNode = section.SelectSingleNode("Consumers");
			if (queuesNode != null)
			{
				foreach (XmlNode queueNode in queuesNode.ChildNodes)
				{
					if (!"Consumer".Equals(queueNode.Name))
						continue;

					var cfg = new QueueConfig();
					cfg.Name = queueNode.Attributes["Name"]?.Value;
					cfg.RequestRoot = queueNode.Attributes["RequestRoot"]?.Value;
					cfg.ResponseRoot = queueNode.Attributes["ResponseRoot"]?.Value;
					cfg.NamespaceURI = queueNode.Attributes["NamespaceURI"]?.Value;
					cfg.TimeOut = queueNode.Attributes["TimeOut"]?.Value;
					cfg.OutputPath = queueNode.Attributes["OutputPath"]?.Value;
					cfg.ReplyTemplate = queueNode.Attributes["ReplyTemplate"]?.Value;

					if (queueNode.Attributes["FilePrefix"] == null)
					{
						cfg.FilePrefix = "Request_";
					}
					else
					{
						cfg.FilePrefix = queueNode.Attributes["FilePrefix"].Value;
					}

					if (queueNode.Attributes["Version"] == null)
					{
						cfg.Version = "3.1.1";
					}
					else
					{
						cfg.Version = queueNode.Attributes["Version"].Value;
					}

					ConsumersList.Add(cfg);
				}
			}

			// Always returns null; the parsed entries are appended to ProvidersList and
			// ConsumersList, so a second call adds every queue again.
			return null;
		}
	}
}
