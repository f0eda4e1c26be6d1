/*
 * Describes a backup to run: the target directory and file name prefix, whether to create the
 * directory, the destination, the tenant, and either the full database or a list of schemas.
 */
using System.Collections.Generic;

namespace Syrilix.Tenant.Models.Database;

public class BackupRequest
{
    public string DirectoryPath { get; set; } = "";
    public string FilenamePrefix { get; set; } = "dump_source";
    public bool CreateDirectory { get; set; } = true;
    public BackupDestination Destination { get; set; }
    public bool FullDatabase { get; set; }
    public Guid TenantId { get; set; }
    public List<string> TargetSchemas { get; set; } = new();
}
