/*
 * Registers Quartz scheduling from configuration. It binds `Configuration:JobsConfig` into a
 * `JobMetadata` and publishes it as `JobMetadata.Default`. For each configured entry it adds one
 * job and one cron trigger. `ConfigureJob` and `ConfigureTrigger` each build the same key as
 * `JobName + JobId`, so a trigger finds its job only while both build it identically. Quartz
 * options are bound from `Configuration:Quartz`, and a hosted service runs the scheduler.
 */
namespace Smev.Server.Quartz
{
    using global::Quartz;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.DependencyInjection;
    using Smev.Server.Quartz.Jobs;

    /// <summary>
    /// Класс Middleware для джоба.
    /// </summary>
    public static class QuartzMiddlewareExtensions
    {
        /// <summary>
        /// Добавить сервисы.
        /// </summary>
        /// <param name="services">Интерфейс, представляющий коллекцию дескрипторов службы.</param>
        /// <param name="configuration">Конфигурация.</param>
        /// <returns>Интерфейс IServiceCollection.</returns>
        public static IServiceCollection AddQuartzService(this IServiceCollection services, IConfiguration configuration)
        {
            var jobMetadata = new JobMetadata();
            // If the section is missing, the list keeps its empty initial value and the loop below
            // registers no jobs.
            configuration.Bind("Configuration:JobsConfig", jobMetadata);

            JobMetadata.Default = jobMetadata;

            services.AddQuartz(options =>
            {
                foreach (var jobMetadataConfig in jobMetadata.JobMetadataConfig)
                {
                    // `JobType` must be a name that `Type.GetType` can resolve, which means
                    // assembly-qualified unless the type lives in the calling assembly or the core
                    // library.
                    var jobType = Type.GetType(jobMetadataConfig.JobType!);
                    options.AddJob(jobType!, null, x => x.ConfigureJob(jobMetadataConfig));
                    options.AddTrigger(x => x.ConfigureTrigger(jobMetadataConfig));
                }
            });

            services.Configure<QuartzOptions>(configuration.GetSection("Configuration:Quartz"));
            services.AddQuartzHostedService(options =>
            {
                // On shutdown, the hosted service waits for running jobs to finish before
                // stopping.
                options.WaitForJobsToComplete = true;
            });

            return services;
        }

        /// <summary>
        /// Задать конфигурации для тригера.
        /// </summary>
        /// <param name="triggerConfigurator">Конфигуратор тригера.</param>
        /// <param name="jobMetadata">Метадата задачи.</param>
        private static void ConfigureTrigger(this ITriggerConfigurator triggerConfigurator, JobMetadataConfig jobMetadata)
        {
            // For example, `JobName` "Archive" with `JobId` "1" gives the key "Archive1". A null
            // `JobId` concatenates as empty, so the default `JobName` alone gives "Default Job".
            var jobName = jobMetadata.JobName + jobMetadata.JobId;
            triggerConfigurator.ForJob(jobName)
                               .WithIdentity(jobName)
                               .WithCronSchedule(jobMetadata.CronToRunJob)
                               .WithDescription(jobMetadata.JobName ?? "");
        }

        /// <summary>
        /// Задать конфигурации для джоба.
        /// </summary>
        /// <param name="jobsConfigurator">Конфигуратор задачи.</param>
        /// <param name="jobMetadata">Метадата задачи.</param>
        private static void ConfigureJob(this IJobConfigurator jobsConfigurator, JobMetadataConfig jobMetadata)
        {
            // This must stay identical to the key in `ConfigureTrigger`, or that trigger's
            // `ForJob` will point at a job name that does not exist.
            var jobName = jobMetadata.JobName + jobMetadata.JobId;
            jobsConfigurator.WithIdentity(jobName).WithDescription(jobMetadata.JobName ?? "");
        }
    }
}
