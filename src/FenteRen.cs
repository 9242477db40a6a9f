// HeroMagic, HeroNecromancer and HeroPig import this namespace; nothing of it is used.
namespace FenteRen.Fish.Common
{
}
