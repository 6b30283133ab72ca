/*
 * Turns a package URI into a publish target that is either a shared directory or a file service
 * base URI. The target is picked by URI scheme, and exactly one of BaseUri and BaseDirectory is
 * filled for it. Publishers read Type to choose between moving a file and uploading it, and then
 * use the matching field.
 */
using System;
using System.Linq;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Components.TestExecution
{
    public sealed class PublishLocation
    {
        public readonly Opt<Uri> BaseUri;
        public readonly Opt<AbsoluteDirPath> BaseDirectory;
        public readonly LocationType Type;


        public static PublishLocation FromUri(Uri uri)
        {
            return new PublishLocation(uri);
        }

        private PublishLocation(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException();
            }
            // For a file URI, LocalPath is treated as a file path and its parent directory becomes
            // the target, so the last segment is dropped.
            if (uri.Scheme == Uri.UriSchemeFile)
            {
                Type = LocationType.SharedDirectory;
                BaseDirectory = Opt.From(AbsoluteFilePath.FromString(uri.LocalPath).Directory);
                BaseUri = Opt<Uri>.None;
                // ReSharper disable once RedundantIfElseBlock
            }
            else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                Type = LocationType.FileService;
                var str = uri.ToString().EndsWith("/")
                              ? uri.ToString()
                              : // result is host/
                              (string.Join("/", uri.ToString().Split('/').Take(uri.ToString().Split('/').Count() - 1)) + "/");
                // result is host/folderUri/
                str = str.EnsureEndsWith("files/");
                // result is host/folderUri/files/  as this is our path schema
                BaseUri = Opt.From(new Uri(str));
                BaseDirectory = Opt<AbsoluteDirPath>.None;
            }
            else
            {
                // Any scheme other than file, http or https is rejected here, so no
                // PublishLocation exists for such URIs.
                throw new ArgumentException($"Uri scheme {uri.Scheme} in {uri.ToString()} not supported.");
            }
        }

        public override string ToString()
        {
            if (BaseUri.HasValue)
            {
                return BaseUri.Value.ToString();
            }
            if (BaseDirectory.HasValue)
            {
                return BaseDirectory.Value.Value;
            }
            // This is reached only if neither optional field has a value.
            return "Invalid";
        }
    }
}
