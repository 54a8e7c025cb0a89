// CarSpawner's using GlobalDefine: nothing of it is called.
namespace GlobalDefine
{
}
