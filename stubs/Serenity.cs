// Stand-in for Serenity.Services, which no registry serves: only the member the save code uses.
namespace Serenity.Services
{
    public class SaveRequest<TEntity>
    {
        public TEntity Entity { get; set; }
    }
}
