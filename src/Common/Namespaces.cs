// Namespaces that the files import and that hold nothing of their own yet.
namespace Common.Debug { }
namespace Common.Math { }
namespace Explorer.Server { }
