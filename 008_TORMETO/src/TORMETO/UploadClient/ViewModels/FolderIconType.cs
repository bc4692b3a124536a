/*
 * Which icon a folder shows: normal, shared, personal, or still loading.
 */
namespace TORMETO.UploadClient.ViewModels
{
    enum FolderIconType
    {
        Normal,
        Shared,
        Personal,
        Loading,
    }
}
