/*
 * Settings for one watched folder: local path, remote target, and conflict and completion
 * handling.
 */
namespace TORMETO.UploadClient.Models
{
    class FolderItem
    {
        public string? LocalFolderPath { get; set; }
        public string? RemoteFolderNodeId { get; set; }
        public string? RemoteFolderPath { get; set; }
        public ConflictBehavior ConflictBehavior { get; set; }
        public CompletionBehavior CompletionBehavior { get; set; }
    }
}
