/*
 * Defines AutoMapper maps that move OSS download and upload tasks to and from stored DB items,
 * add-item models, view models and finished-item records. The constructor registers every map, and
 * Initialize hands this profile to the static AutoMapper configuration, so it must run before any
 * static Mapper.Map call. Round trips keep the task's original info as a JSON string on the stored
 * item and rebuild it when loading, with the restored task set to Paused.
 */
using System;
using AutoMapper;
using Newtonsoft.Json;
using GalviRia.Trasnfer;
using GalviRia.Trasnfer.Args;
using GalviRia.Trasnfer.Tasks;
using PririVio.Model.DBModels;
using PririVio.Model.Emun;
using PririVio.Model.EventModels.Transfer;
using PririVio.WPF.ViewModels;

namespace GalviRia.Extend.Mapper
{
    public class MapperConfig:Profile
    {
        /// <summary>
        /// Passes this already-built instance, so the maps registered are the ones the constructor
        /// created.
        /// </summary>
        public void Initialize()
        {
            AutoMapper.Mapper.Initialize((x) =>
            {
                x.AddProfile(this);
            });
        }
        public MapperConfig()
        {
            CreateMap<OssDownloadTask, AddItemModle>();
            CreateMap<AddItemModle, DownloadItemViewModel>();
            // The three download-arg values are flattened into columns, and OriginalInfo is
            // serialized only when present, so DownloadInfoJson stays null for a task without it.
            CreateMap<OssDownloadTask, DownloadItem>()
            .ForMember(dest => dest.LocalPath, opt => opt.MapFrom(src => src.Downloadargs.LocalPath))
            .ForMember(dest => dest.TempPath, opt => opt.MapFrom(src => src.Downloadargs.TempPath))
            .ForMember(dest => dest.FileName, opt => opt.MapFrom(src => src.Downloadargs.FileName))
            .AfterMap((ori, dest) =>
            {
                if (ori.OriginalInfo != null)
                {
                    dest.DownloadInfoJson = JsonConvert.SerializeObject(ori.OriginalInfo);
                }
            });

            // These members are ignored here because AfterMap rebuilds OriginalInfo, while
            // Authorization and MetaData are not stored on the item and stay unset.
            CreateMap<DownloadItem, OssDownloadTask>()
            .ForMember(x => x.OriginalInfo, opt => opt.Ignore())
            .ForMember(x => x.Authorization, opt => opt.Ignore())
            .ForMember(x => x.MetaData, opt => opt.Ignore())
            .AfterMap((src, dest) =>
             {
                 // A task loaded from storage is always set Paused, whatever state it was saved
                 // in.
                 dest.State = TransferState.Paused;
                 // A null DownloadInfoJson gives a null OriginalInfo instead of a deserialize
                 // call.
                 dest.OriginalInfo = src.DownloadInfoJson == null ? null : JsonConvert.DeserializeObject<GalviRia.Module.filetrans.FileDowload.DownloadInfo>(src.DownloadInfoJson);
                 dest.Downloadargs = new DownLoadArgs
                 {
                     TempPath = src.TempPath,
                     LocalPath = src.LocalPath,
                     FileName = src.FileName
                 };
             });


            // FileName comes from OriginalInfo, and Path is only filled when the task has download
            // args.
            CreateMap<OssDownloadTask, FinishedItem>()
            .ForMember(dest => dest.FileName, opt => opt.MapFrom(src => src.OriginalInfo.FileName))
            .AfterMap((ori, dest) =>
            {
                dest.Type = TaskType.OssDownload;
                if (ori.Downloadargs != null)
                {
                    dest.Path = ori?.Downloadargs?.LocalPath;
                }
            });
            // Because BeforeMap runs before member mapping, a same-named member on the source
            // would overwrite these two values.
            CreateMap<DownloadItemViewModel, FinishedItemViewModel>()
            .BeforeMap((src, dest) =>
            {
                dest.CreateTime = DateTime.Now;
                dest.Type = TaskType.OssDownload;
            });

            // InfoJson is serialized even when OriginalInfo is null; Newtonsoft then writes the
            // text "null", which the reverse map turns back into null.
            CreateMap<OssUploadTask, UploadItem>()
            .ForMember(dest => dest.TotalSize, opt => opt.MapFrom(src => src.UploadArgs.FileSize))
            .ForMember(dest => dest.LocalPath, opt => opt.MapFrom(src => src.UploadArgs.FilePath))
            .ForMember(dest => dest.InfoJson, opt => opt.MapFrom(src => JsonConvert.SerializeObject(src.OriginalInfo)))
            .ForMember(dest => dest.LastWriteTime, opt => opt.MapFrom(src => src.UploadArgs.LastWriteTime))
            .ForMember(dest => dest.FileName, opt => opt.MapFrom(src => src.UploadArgs.FileName))
            .ForMember(dest => dest.FileMd5, opt => opt.MapFrom(src => src.UploadArgs.FileMd5))
            .ForMember(dest => dest.PathMd5, opt => opt.MapFrom(src => src.UploadArgs.PathMd5));

            CreateMap<OssUploadTask, AddItemModle>()
            .ForMember(dest => dest.TotalSize, opt => opt.MapFrom(src => src.UploadArgs.FileSize));

            // OriginalInfo and UploadArgs are ignored so that AfterMap can rebuild them from the
            // flat columns and InfoJson.
            CreateMap<UploadItem, OssUploadTask>()
            .ForMember(x => x.OriginalInfo, opt => opt.Ignore())
            .ForMember(x => x.UploadArgs, opt => opt.Ignore())
            .AfterMap((src, dest) =>
            {
                dest.State = TransferState.Paused;
                dest.OriginalInfo = JsonConvert.DeserializeObject<GalviRia.Module.filetrans.UploadFrontEndFileArgs>(src.InfoJson);
                dest.UploadArgs = new UploadLocalFileArgs
                {
                    LastWriteTime = src.LastWriteTime,
                    FileName = src.FileName,
                    FilePath = src.LocalPath,
                    FileSize = src.TotalSize,
                    FileMd5 = src.FileMd5,
                    PathMd5 = src.PathMd5
                };
                // OSS args are restored only when both ObjectName and UploadId are non-blank;
                // otherwise OssArgs is left as member mapping set it.
                if (!string.IsNullOrWhiteSpace(src.ObjectName) && !string.IsNullOrWhiteSpace(src.UploadId))
                {
                    dest.OssArgs = new UploadOssArgs
                    {
                        ObjectName = src.ObjectName,
                        UploadId = src.UploadId
                    };
                }
            });
            CreateMap<AddItemModle, UploadItemViewModel>();
            // As with downloads, the creation time and type are set before member mapping.
            CreateMap<UploadItemViewModel, FinishedItemViewModel>()
            .BeforeMap((src, dest) =>
            {
                dest.CreateTime = DateTime.Now;
                dest.Type = TaskType.OssUpload;
            });
            // The finished record's Path holds the location-args JSON, and it is filled only when
            // OriginalInfo is present.
            CreateMap<OssUploadTask, FinishedItem>()
            .ForMember(dest => dest.FileName, opt => opt.MapFrom(src => src.OriginalInfo.FileName))
            .AfterMap((ori, dest) =>
            {
                dest.Type = TaskType.OssUpload;
                if (ori.OriginalInfo != null)
                {
                    dest.Path = ori.GetLocationArgsJson();
                }
            });
            CreateMap<FinishedItem, FinishedItemViewModel>();


        }
    }
}
