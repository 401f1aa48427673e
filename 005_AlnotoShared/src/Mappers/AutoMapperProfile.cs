/*
 * AutoMapper profile that registers two-way maps between the bindable shared models and their
 * storage domain types for mouse text, configs, macros, macro actions and games. Members are
 * matched by AutoMapper's name conventions.
 */
using AutoMapper;
using Alnoto.Shared.Models.Configs;
using Alnoto.Shared.Models.Macros;
using Alnoto.Shared.Models.Mouses;
using Alnoto.Storage.Domain.Configs;
using Alnoto.Storage.Domain.Macros;
using Alnoto.Storage.Domain.Mouses;

namespace Alnoto.Shared.Mappers;

public class AutoMapperProfile:Profile
{
    public AutoMapperProfile()
    {
        CreateMap<MouseTextModel,MouseText>().ReverseMap();
        CreateMap<ConfigModel, Config>().ReverseMap();
        CreateMap<MacroModel,Macro>().ReverseMap();
        CreateMap<MacroActionModel,MacroAction>().ReverseMap();
        CreateMap<GameModel,Game>().ReverseMap();
    }
}
