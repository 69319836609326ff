// Stand-in for the DevExpress.DataAccess library: not that library, only the members this project calls.
namespace DevExpress.DataAccess {
    public interface IDataSourceProtectionService { }
    public class StubDataSourceProtectionService : IDataSourceProtectionService { }
}

namespace DevExpress.DataAccess.Native {
    public class SecureDataConverter { }

    public class DataSourceProtectorService {
        public DataSourceProtectorService(SecureDataConverter dataConverter, IDataSourceProtectionService protectionService) { }
    }
}
